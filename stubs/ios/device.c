/* Stand-in for the device side of the game's [DllImport("__Internal")] plug-ins (store, Game Center,
 * keychain, ads, share, Chartboost, Revmob, PJUtils): only the functions the code reaches. It prints what
 * the device would show and answers through UnitySendMessage as the device would. The store is unpaid:
 * every purchase fails. Built into lib__Internal.so beside the program. */
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <time.h>

typedef void (*send_fn)(const char *target, const char *method, const char *message);
typedef void (*log_fn)(const char *text);

static send_fn unity_send;
static log_fn unity_log;
static char data_path[1024] = "save";
static char store_target[128], gc_target[128], share_target[128], cb_target[128], revmob_target[128];
static int products_fetched, cb_interstitial, revmob_interstitial;

static void UnitySendMessage(const char *target, const char *method, const char *message)
{
	if (unity_send) unity_send(target, method, message);
}

static void say(const char *fmt, ...)
{
	char text[1024];
	va_list args;
	va_start(args, fmt);
	vsnprintf(text, sizeof text, fmt, args);
	va_end(args);
	if (unity_log) unity_log(text);
	else puts(text);
}

static void keep(char *dest, const char *src)
{
	snprintf(dest, 128, "%s", src ? src : "");
}

void UnityStubInit(send_fn send, log_fn print, const char *path)
{
	unity_send = send;
	unity_log = print;
	snprintf(data_path, sizeof data_path, "%s", path);
	products_fetched = cb_interstitial = revmob_interstitial = 0;
}

/* store */
void SetupStore(const char *target, const char *config) { keep(store_target, target); }
int IsPaymentReady(void) { return products_fetched; }
void FetchProducts(void)
{
	products_fetched = 1;
	UnitySendMessage(store_target, "OnProductsFetched", "");
}
char *GetPricesString(void) { return NULL; }
void Purchase(const char *identifier)
{
	say("Store: purchase of %s not paid", identifier);
	UnitySendMessage(store_target, "OnPurchaseFail", identifier);
}

/* Game Center */
void SetupGameCenter(const char *target, const char *config) { keep(gc_target, target); }
void FetchGameCenterRecords(const char *leaderboard, int playerScope, int timeScope)
{
	UnitySendMessage(gc_target, "OnGameCenterRecordFetched", "");
}

/* keychain: one file per key under the persistent data folder */
static void keychain_path(char *path, size_t size, const char *key)
{
	snprintf(path, size, "%s/keychain", data_path);
	mkdir(path, 0700);
	snprintf(path, size, "%s/keychain/%s", data_path, key);
}

void SetKeychainData(const char *key, const char *value)
{
	char path[1200];
	keychain_path(path, sizeof path, key);
	FILE *f = fopen(path, "w");
	if (!f) return;
	fputs(value, f);
	fclose(f);
}

char *GetKeychainData(const char *key)
{
	char path[1200];
	keychain_path(path, sizeof path, key);
	FILE *f = fopen(path, "r");
	if (!f) return NULL;
	fseek(f, 0, SEEK_END);
	long size = ftell(f);
	fseek(f, 0, SEEK_SET);
	char *data = malloc(size + 1);
	size_t n = fread(data, 1, size, f);
	data[n] = 0;
	fclose(f);
	return data;
}

/* ads */
void AdsSetup(const char *target, const char *config) { }
void AdsShow(float x, float y) { say("Ads: banner shown at %.1f, %.1f", x, y); }
void AdsRemove(void) { say("Ads: banner removed"); }

/* share */
void SetupShare(const char *target) { keep(share_target, target); }
void StartAppirater(const char *appId) { }
void ClearNotifications(void) { }
void ScheduleNotification(const char *msg, int days) { say("Share: notification in %d days: %s", days, msg); }
void Share(const char *text, const char *url)
{
	say("Share: %s %s", text, url);
	UnitySendMessage(share_target, "OnShareDone", "");
}
void RateApp(void)
{
	say("Share: rate the app");
	UnitySendMessage(share_target, "OnRateDone", "");
}

/* Chartboost */
void SetupChartBoost(const char *target, const char *key, const char *secret) { keep(cb_target, target); }
void ChartBoostCacheMoreGames(void) { say("Chartboost: more games cached"); }
void ChartBoostCacheInterstitial(void)
{
	cb_interstitial = 1;
	say("Chartboost: interstitial cached");
}
int ChartBoostHasCachedInterstitial(void) { return cb_interstitial; }
void ChartBoostShowInterstitial(void)
{
	cb_interstitial = 0;
	say("Chartboost: interstitial shown");
	UnitySendMessage(cb_target, "OnInterstitialDimissed", "");
}

/* Revmob */
void RevmobSetup(const char *key) { }
void SetRevmobCallbackHandler(const char *target) { keep(revmob_target, target); }
void RevmobCacheInterstitial(void)
{
	revmob_interstitial = 1;
	say("Revmob: interstitial cached");
}
int RevmobHasCachedInterstitial(void) { return revmob_interstitial; }
void RevmobShowInterstitial(void)
{
	revmob_interstitial = 0;
	say("Revmob: interstitial shown");
	UnitySendMessage(revmob_target, "OnRevmobInterstitialDimissed", "");
}

/* PJUtils */
int TestVersion(void) { return 0; }
void ShowMessage(const char *title, const char *msg, const char *button) { say("Message: %s %s [%s]", title, msg, button); }
char *GetPSTTime(void)
{
	char text[32];
	time_t now = time(NULL) - 8 * 3600;
	strftime(text, sizeof text, "%Y-%m-%d %H:%M:%S", gmtime(&now));
	return strdup(text);
}
