// Stand-in for the Android Native plug-in: Google Play billing, Google Play sign-in and leaderboards, native dialogs.
// Answers come on a later frame, as from the device. Billing sets up, and answers every purchase unpaid:
// only a test's own call (answerPaid, internal to the tests) has it answer paid.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchaseTemplate
{
	public string SKU;
}

public class BillingResult
{
	public bool isSuccess;
	public int response;
	public string message;
	public GooglePurchaseTemplate purchase;

	internal BillingResult (bool success, string message, string sku)
	{
		isSuccess = success;
		response = success ? 0 : 1;
		this.message = message;
		purchase = new GooglePurchaseTemplate { SKU = sku };
	}
}

public class AndroidInventory
{
	internal readonly HashSet<string> purchased = new HashSet<string> ();
	public bool IsProductPurchased (string sku) { return purchased.Contains (sku); }
}

public class AndroidInAppPurchaseManager
{
	static readonly AndroidInAppPurchaseManager instance = new AndroidInAppPurchaseManager ();
	internal static bool answerPaid;

	public static AndroidInAppPurchaseManager Client { get { return instance; } }
	public static AndroidInAppPurchaseManager Instance { get { return instance; } }
	public AndroidInventory Inventory { get; } = new AndroidInventory ();

	public static event Action<BillingResult> ActionBillingSetupFinished;
	public static event Action<BillingResult> ActionRetrieveProducsFinished;
	public static event Action<BillingResult> ActionProductPurchased;
	public static event Action<BillingResult> ActionProductConsumed;

	public void AddProduct (string sku) { Console.WriteLine ("Billing: product added " + sku); }

	public void Connect (string publicKey)
	{
		Console.WriteLine ("Billing: connecting");
		Engine.later.Add (() => ActionBillingSetupFinished?.Invoke (new BillingResult (true, "Billing connected", null)));
	}

	public void RetrieveProducDetails ()
	{
		Engine.later.Add (() => ActionRetrieveProducsFinished?.Invoke (new BillingResult (true, "Products retrieved", null)));
	}

	public void Purchase (string sku)
	{
		bool paid = answerPaid;
		Console.WriteLine ("Billing: purchase " + sku);
		Engine.later.Add (() => {
			Console.WriteLine ("Billing: " + sku + (paid ? " paid" : " unpaid"));
			if (paid) Inventory.purchased.Add (sku);
			ActionProductPurchased?.Invoke (new BillingResult (paid, paid ? "Purchased" : "Unpaid", sku));
		});
	}

	public void Consume (string sku)
	{
		Engine.later.Add (() => {
			Inventory.purchased.Remove (sku);
			ActionProductConsumed?.Invoke (new BillingResult (true, "Consumed", sku));
		});
	}
}

public class GooglePlayConnectionResult
{
	public int code;
	public bool IsSuccess { get { return code == 0; } }
}

public class GooglePlayConnection
{
	public static GooglePlayConnection Instance { get; } = new GooglePlayConnection ();
	public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;

	public void Connect ()
	{
		Console.WriteLine ("Google Play: signing in");
		// Sign-in here always reports code 0, a success, while on a device Google Play sign-in can
		// fail or be cancelled.
		Engine.later.Add (() => ActionConnectionResultReceived?.Invoke (new GooglePlayConnectionResult ()));
	}
}

public class GP_LeaderboardResult
{
	public string Message;
}

public class GooglePlayManager
{
	static readonly GooglePlayManager manager = new GooglePlayManager ();
	internal readonly Dictionary<string, long> best = new Dictionary<string, long> ();

	public static GooglePlayManager Instance { get { return manager; } }
	public static GooglePlayManager instance { get { return manager; } }
	public static event Action<GP_LeaderboardResult> ActionScoreSubmited;

	public void SubmitScoreById (string leaderboardId, long score)
	{
		best[leaderboardId] = Math.Max (score, best.TryGetValue (leaderboardId, out long b) ? b : 0);
		Console.WriteLine ("Leaderboard " + leaderboardId + ": score " + score + " submitted");
		Engine.later.Add (() => ActionScoreSubmited?.Invoke (new GP_LeaderboardResult { Message = "Score submitted" }));
	}

	public void ShowLeaderBoardById (string leaderboardId)
	{
		Console.WriteLine ("Leaderboard " + leaderboardId + ": best score " + (best.TryGetValue (leaderboardId, out long b) ? b : 0));
	}
}

public class AndroidMessage
{
	public static AndroidMessage Create (string title, string message, string ok = "Ok")
	{
		Console.WriteLine ("Dialog: " + title + ": " + message);
		return new AndroidMessage ();
	}
}

public enum AndroidDialogResult { RATED, REMIND, DECLINED }

public class AndroidRateUsPopUp
{
	public event Action<AndroidDialogResult> ActionComplete;

	public static AndroidRateUsPopUp Create (string title, string message, string url)
	{
		Console.WriteLine ("Dialog: " + title + ": " + message + " (" + url + ")");
		// This stub never raises ActionComplete, so no rated, remind or declined answer ever
		// reaches a listener; the plug-in's popup reports the user's choice through that event.
		return new AndroidRateUsPopUp ();
	}
}
