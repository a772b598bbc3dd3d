/*
 * Static Android ad calls: add, remove, show and hide have empty bodies, and GetChartboostRatio
 * always returns 0.5.
 */
using UnityEngine;

public class AdsPluginAndroid : MonoBehaviour
{
	public static AdsPluginAndroid instance;

	public string key;

	public static void AdsAdd ()
	{
		
	}
	// 隐藏广告条
	public static void AdsRemove ()
	{
		
	}

	public static void AdsShow ()
	{
		
	}
	// 隐藏全屏广告页面
	public static void AdsHide ()
	{
	}
	
	public static float GetChartboostRatio()
	{
		return 0.5f;
	}
}
