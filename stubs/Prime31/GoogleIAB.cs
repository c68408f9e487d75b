// Stands in for the Prime31 plug-in's GoogleIAB: records each request and answers a purchase as cancelled (unpaid); only a test may make it answer bought.
using System;
using System.Collections.Generic;

public static class GoogleIAB
{
	/// <summary>What was asked, in order (e.g. "purchaseProduct unlock_full_version").</summary>
	public static readonly List<string> requests = new List<string>();

	public static void init(string publicKey) { requests.Add("init"); }

	public static void setAutoVerifySignatures(bool shouldVerify) { requests.Add("setAutoVerifySignatures " + shouldVerify); }

	public static void queryInventory(string[] skus) { requests.Add("queryInventory " + string.Join(",", skus)); }

	/// <summary>Only a test's own call sets this; every other purchase is answered as cancelled.</summary>
	internal static bool answerBought;

	public static void purchaseProduct(string sku, string developerPayload = "")
	{
		requests.Add("purchaseProduct " + sku);
		Action answer = answerBought ? GoogleIABManager.purchaseSucceededEvent : GoogleIABManager.purchaseCancelledEvent;
		if (answer != null)
			answer();
	}
}
