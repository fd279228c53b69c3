// Stand-ins for the phone's share sheet and app store (native plug-ins on a device). No phone is reached: a share
// ends as a finished share does, by setting PlayerPrefs "shared" to "1", and the store always answers unpaid,
// "buy" = "0".
using System;
using UnityEngine;

public static class ShareSheet
{
	public static void Share (string text)
	{
		Console.WriteLine ("[share sheet stand-in] shares: " + text);
		PlayerPrefs.SetString ("shared", "1");
	}
}

public static class Store
{
	public static void Buy (string product)
	{
		Console.WriteLine ("[store stand-in] " + product + ": not paid");
		PlayerPrefs.SetString ("buy", "0");
	}
}
