// Stand-in for the Flurry analytics SDK: logs the session and each event with its parameters.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FlurryAgent
{
	static FlurryAgent instance;

	public static FlurryAgent Instance
	{
		get
		{
			if (instance == null) instance = new FlurryAgent();
			return instance;
		}
	}

	public void onStartSession(string apiKey) { Debug.Log("Flurry: session started with " + apiKey); }

	public void onEndSession() { Debug.Log("Flurry: session ended"); }

	public void logEvent(string eventName) { Debug.Log("Flurry: " + eventName); }

	public void logEvent(string eventName, Dictionary<string, string> parameters)
	{
		Debug.Log("Flurry: " + eventName + " " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)));
	}
}
