/*
 * Static helpers: native calls for a progress HUD, messages and alerts, plus in-place shuffling
 * and random picks for arrays and lists, built on NGUITools.RandomRange.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class PJUtils : MonoBehaviour {
	
		[DllImport ("__Internal")]
		public static extern void ShowProgressHUD();
	
		[DllImport ("__Internal")]
		public static extern void HideProgressHUD();
	
		[DllImport ("__Internal")]
		public static extern string GetPSTTime();
		
		[DllImport ("__Internal")]
		public static extern bool TestVersion();
		
		[DllImport ("__Internal")]
		public static extern void ShowMessage(string title, string msg, string button);
		
		[DllImport ("__Internal")]
		public static extern void ShowAlert(string title, string msg, string firstButton, string secondButton, string callbackObject, string callbackHandler);
		
	
	// generic Shuffle function.
	public static void Shuffle<T> (T[] objs)
	{
		var n = objs.Length;
	    for (int i = 0; i < n; i++) {
	        // Each position is swapped with one drawn from 0 to n - 1. Example: with n = 3, i = 0
	        // and k = 2, the first and last elements swap; k equal to i leaves the element in
	        // place.
	        int k = NGUITools.RandomRange(0, n - 1);
	        var value = objs[i];
	        objs[i] = objs[k];
	        objs[k] = value;
	    }
	}
	
	public static void Shuffle<T> (List<T> objs)
	{
		var n = objs.Count;
	    for (int i = 0; i < n; i++) {
	        // Same swap loop as the array overload, over list indices.
	        int k = NGUITools.RandomRange(0, n - 1);
	        var value = objs[i];
	        objs[i] = objs[k];
	        objs[k] = value;
	    }
	}
	
	// Random an array
	public static T Random<T> (T[] objs)
	{
		// Returns the element at an index drawn from 0 to Length - 1. The array must not be empty.
		return objs[NGUITools.RandomRange(0, objs.Length - 1)];
	}
	
	public static T Random<T> (List<T> objs)
	{
		// Same pick as the array overload, using Count. The list must not be empty.
		return objs[NGUITools.RandomRange(0, objs.Count - 1)];
	}
}
