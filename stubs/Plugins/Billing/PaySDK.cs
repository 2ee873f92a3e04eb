// Stand-in for the China Mobile (CMCC) SMS game-billing SDK bridge (PaySDK): there is no carrier, so every deal answers unpaid
// (PaySDKManager.cancelCurrTransactionEvent on the next frame, like the SDK callback); only a test's own call to AnswerPaidForTest(true) makes it answer paid.
using System.Collections.Generic;
using UnityEngine;

public static class PaySDK
{
	public class Deal { public string dealID, productName, price, productID, device; public bool paid; }

	public static readonly List<Deal> Requests = new List<Deal>();
	public static bool initialized;
	static bool paidForTest;
	static int pending;

	static PaySDK() { Engine.BusyChecks.Add(() => pending > 0); }

	public static void InitCMSDK()
	{
		initialized = true;
		Debug.Log("[PaySDK] InitCMSDK");
	}

	// Test-only: called by a test itself; stays until the test calls it again.
	public static void AnswerPaidForTest(bool paid)
	{
		paidForTest = paid;
	}

	public static void RequestDeal(string dealID, string productName, string price, string productID, string device)
	{
		var deal = new Deal { dealID = dealID, productName = productName, price = price, productID = productID, device = device, paid = paidForTest };
		Requests.Add(deal);
		Debug.Log("[PaySDK] RequestDeal " + dealID + " " + productName + " " + price + " -> " + (deal.paid ? "paid" : "not paid"));
		System.Action answer = null;
		answer = () => { Engine.OnFrame -= answer; pending--; PaySDKManager.Answer(deal.paid); };
		pending++;
		Engine.OnFrame += answer;
	}
}
