/*
 * Drives the Game scene's menus through Play: settings and pause, sound, help, the skin carousel,
 * burger unlocks, purchases through the billing stub, the burger shop, the leaderboard, sharing,
 * vibration, skin prices, the Unlocked prefs list and restored purchases. Each test sets its saved
 * state through the prefs given to Play.Start. Billing answers unpaid unless answerPaid is set
 * after the start, and every answer comes on a later frame, so purchases are followed by a few
 * frames. Results are read from PlayerPrefs, UI texts, which objects are active, and the console
 * log the stubs and host print.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// Path prefixes for the settings panel and the shop's goods, joined to child names in the
	/// clicks below.
	/// </summary>
	const string Settings = "/Canvas/SettingsPanel/T-Shirt_Android/";
	const string Goods = "/Canvas/BurgerShopPanel/Shop/GoodsPanel/";
	[Fact]
	public void SettingsPauseAndBackReturnsToTheScreenBefore ()
	{
		Play.Start ();
		// Opening settings from the menu pauses time and hides the menu and the settings button;
		// Back resumes time and returns to the menu.
		Play.Do ("frames 2", "click /Canvas/InGameUI/SettingsButton");
		Assert.Equal (0f, Time.timeScale);
		Assert.True (Play.Shown ("/Canvas/SettingsPanel/T-Shirt_Android"));
		Assert.False (Play.Shown ("/Canvas/MainMenuPanel"));
		Assert.False (Play.Shown ("/Canvas/InGameUI/SettingsButton"));
		Play.Do ("click " + Settings + "Back");
		Assert.Equal (1f, Time.timeScale);
		Assert.False (Play.Shown ("/Canvas/SettingsPanel"));
		Assert.True (Play.Shown ("/Canvas/MainMenuPanel"));

		// The same during play: while paused, the player does not move for 10 frames. After Back
		// it moves again, and the game, not the menu, is shown.
		Play.Playing ();
		Play.Do ("click /Canvas/InGameUI/SettingsButton");
		float x = Play.Player.transform.position.x;
		Play.Do ("frames 10");
		Assert.Equal (x, Play.Player.transform.position.x);
		Play.Do ("click " + Settings + "Back", "frames 10");
		Assert.NotEqual (x, Play.Player.transform.position.x);
		Assert.False (Play.Shown ("/Canvas/MainMenuPanel"));
	}

	[Fact]
	public void SoundCheckboxTurnsSoundOffAndOnWithTheMusicOfThePhase ()
	{
		Play.Playing ();
		// Turning sound off stops the game theme, shows the empty box and saves SFXOFF as 1. Back
		// resumes time, so the burger is then picked up, without its sound.
		Play.Do ("click /Canvas/InGameUI/SettingsButton", "click " + Settings + "CheckBox_sfx/checkbox");
		Assert.False (Play.Sounding ("/Audio/Ambient/GameTheme"));
		Assert.True (Play.Shown (Settings + "CheckBox_sfx/checkbox/empty"));
		Assert.Equal (1, PlayerPrefs.GetInt ("SFXOFF"));
		Play.Do ("click " + Settings + "Back");
		Play.Lay ("burger");
		Play.Do ("frames 1");
		Assert.False (Play.Sounding ("/Audio/BurgerEaten"));
		// Turning sound on again restarts the game theme and saves SFXOFF as 0.
		Play.Do ("click /Canvas/InGameUI/SettingsButton", "click " + Settings + "CheckBox_sfx/checkbox");
		Assert.True (Play.Sounding ("/Audio/Ambient/GameTheme"));
		Assert.Equal (0, PlayerPrefs.GetInt ("SFXOFF"));

		// A fresh start with SFXOFF at 1 keeps the menu theme silent; switching sound on there
		// plays the menu theme, the music of that phase.
		Play.Start ("Game", () => PlayerPrefs.SetInt ("SFXOFF", 1));
		Play.Do ("frames 2");
		Assert.False (Play.Sounding ("/Audio/MenuTheme"));
		Play.Do ("click /Canvas/InGameUI/SettingsButton", "click " + Settings + "CheckBox_sfx/checkbox");
		Assert.True (Play.Sounding ("/Audio/MenuTheme"));
	}

	[Fact]
	public void HelpShowsAndCloses ()
	{
		Play.Start ();
		// The help panel opens from the menu, and its Close button removes it.
		Play.Do ("frames 2", "click /Canvas/MainMenuPanel/Help");
		Assert.True (Play.Shown ("/Canvas/HelpPanel"));
		Play.Do ("click /Canvas/HelpPanel/Close");
		Assert.False (Play.Shown ("/Canvas/HelpPanel"));
	}

	[Fact]
	public void SkinsCarouselScrollsSettlesAndChooseStartsWithTheSkin ()
	{
		// With skin 2 unlocked and chosen, the carousel opens centred on it (x 0 to three places)
		// and labelled, offering Choose because the skin is unlocked.
		Play.Start ("Game", () => {
			PlayerPrefs.SetString ("Unlocked", "0|2");
			PlayerPrefs.SetInt ("Player", 2);
		});
		Play.Do ("frames 2", "click /Canvas/MainMenuPanel/Skins", "frames 1");
		Assert.False (Play.Shown ("/Canvas/MainMenuPanel"));
		Assert.Equal (0f, Play.Get<Transform> ("/CharSelect_UI/skins/charSkin_2").position.x, 3);
		Assert.True (Play.Shown ("/CharSelect_UI/skins/charSkin_2/Canvas/Text"));
		Assert.True (Play.Shown ("/Canvas/CharSelectPanel/Choose"));
		// One drag left centres skin 3, to one place once settled. It is locked, so Unlock shows,
		// with a price of 50 burgers.
		Play.DragOneSkinLeft ();
		Assert.Equal (0f, Play.Get<Transform> ("/CharSelect_UI/skins/charSkin_3").position.x, 1);
		Assert.True (Play.Shown ("/Canvas/CharSelectPanel/Unlock"));
		Assert.Equal ("50", Play.Text ("/Canvas/CharSelectPanel/UnlockIcon/PriceText"));
		// Back hides the carousel and restores the menu. Reopening and choosing starts the game
		// with skin 2, and the tutorial comes first because no TUTORIAL pref is set.
		Play.Do ("click /Canvas/CharSelectPanel/Back");
		Assert.True (Play.Shown ("/Canvas/MainMenuPanel"));
		Assert.False (Play.Shown ("/CharSelect_UI/skins"));
		Play.Do ("click /Canvas/MainMenuPanel/Skins", "frames 1", "click /Canvas/CharSelectPanel/Choose", "frames 1");
		Assert.False (Play.Shown ("/Canvas/CharSelectPanel"));
		Assert.Equal (2, GameController.Instance.selectedSkin);
		Assert.True (Play.Shown ("/Canvas/Tutorial"));
	}

	[Fact]
	public void UnlockWithEnoughBurgersTakesThePriceElseTheIconShakes ()
	{
		// With 60 burgers, the skin one drag from the default costs 50: it unlocks, 10 burgers are
		// left in the prefs and on the counter, and it joins Unlocked after 0.
		Play.Start ("Game", () => PlayerPrefs.SetInt ("BurgersCollected", 60));
		Play.Do ("frames 2", "click /Canvas/MainMenuPanel/Skins", "frames 1");
		Play.DragOneSkinLeft ();
		Play.Do ("click /Canvas/CharSelectPanel/Unlock");
		Assert.Equal (10, PlayerPrefs.GetInt ("BurgersCollected"));
		Assert.Equal ("10", Play.Text ("/Canvas/InGameUI/ShopPanel/Counter"));
		Assert.Equal ("0|1", PlayerPrefs.GetString ("Unlocked"));
		Assert.True (Play.Shown ("/Canvas/CharSelectPanel/Choose"));
		// The next skin costs more than the 10 left, so Unlock leaves the burgers and the list
		// alone and enables the icon's Animator. That Animator is off again within 31 frames.
		Play.DragOneSkinLeft ();
		Play.Do ("click /Canvas/CharSelectPanel/Unlock");
		Assert.True (Play.Get<Animator> ("/Canvas/CharSelectPanel/UnlockIcon").enabled);
		Assert.Equal (10, GameDB.Instance.GetCurrentCoins ());
		Assert.Equal ("0|1", PlayerPrefs.GetString ("Unlocked"));
		Play.Do ("frames 31");
		Assert.False (Play.Get<Animator> ("/Canvas/CharSelectPanel/UnlockIcon").enabled);
	}

	[Fact]
	public void PurchasesAnsweredUnpaidGrantNothingAndPaidOnesGrant ()
	{
		// Skin 10 is chosen, so the carousel opens on it. Its Unlock is a billing purchase,
		// answered unpaid here because Play.Start resets answerPaid.
		Play.Start ("Game", () => PlayerPrefs.SetInt ("Player", 10));
		Play.Do ("frames 2", "click /Canvas/MainMenuPanel/Skins", "frames 1", "click /Canvas/CharSelectPanel/Unlock", "frames 2");
		// One drag reaches the dog skin, whose Unlock logs an unpaid iap.doggy: no dog is bought,
		// and Unlocked stays at 0.
		Play.DragOneSkinLeft ();
		string log = Play.Do ("click /Canvas/CharSelectPanel/Unlock", "frames 2", "click /Canvas/CharSelectPanel/Back");
		Assert.Contains ("Billing: iap.doggy unpaid", log);
		Assert.False (GameController.Instance.isDogPurchased);
		Assert.Equal ("0", PlayerPrefs.GetString ("Unlocked"));
		// Unpaid burger-pack and no-ads purchases add no burgers, keep the NoAds goods and the
		// pack button usable, and leave the banner showing; frames 2 lets each queued answer run.
		log = Play.Do ("click /Canvas/MainMenuPanel/Shop", "click " + Goods + "iap.burger.999", "frames 2", "click " + Goods + "NoAds", "frames 2");
		Assert.Contains ("Billing: iap.burger.999 unpaid", log);
		Assert.Contains ("Billing: iap.noadsforever unpaid", log);
		Assert.Equal (0, GameDB.Instance.GetCurrentCoins ());
		Assert.True (Play.Shown (Goods + "NoAds"));
		Assert.True (Play.Get<UnityEngine.UI.Button> (Goods + "iap.burger.999").interactable);
		Assert.True (utils.Ads.AdManager.getInstance ().bannerShown);

		// Answered paid from here: no-ads hides its goods and the banner, and skin 10's Unlock
		// adds 10 to Unlocked and offers Choose.
		AndroidInAppPurchaseManager.answerPaid = true;
		Play.Do ("click " + Goods + "NoAds", "frames 2", "click /Canvas/BurgerShopPanel/Shop/Close");
		Assert.False (Play.Shown (Goods + "NoAds"));
		Assert.False (utils.Ads.AdManager.getInstance ().bannerShown);
		Play.Do ("click /Canvas/MainMenuPanel/Skins", "frames 1", "click /Canvas/CharSelectPanel/Unlock", "frames 2");
		Assert.Equal ("0|10", PlayerPrefs.GetString ("Unlocked"));
		Assert.True (Play.Shown ("/Canvas/CharSelectPanel/Choose"));
	}

	[Fact]
	public void BurgerShopPausesHidesNoAdsOnceBoughtAndCloses ()
	{
		Play.Playing ();
		// Opening the burger shop during play pauses time; Close resumes it and removes the panel.
		Play.Do ("click /Canvas/InGameUI/ShopPanel");
		Assert.Equal (0f, Time.timeScale);
		Assert.True (Play.Shown (Goods + "NoAds"));
		Play.Do ("click /Canvas/BurgerShopPanel/Shop/Close");
		Assert.Equal (1f, Time.timeScale);
		Assert.False (Play.Shown ("/Canvas/BurgerShopPanel"));

		// A saved iap.noadsforever of 1 hides the NoAds goods from a fresh start.
		Play.Start ("Game", () => PlayerPrefs.SetInt ("iap.noadsforever", 1));
		Play.Do ("frames 2", "click /Canvas/MainMenuPanel/Shop");
		Assert.True (Play.Shown ("/Canvas/BurgerShopPanel"));
		Assert.False (Play.Shown (Goods + "NoAds"));
	}

	[Fact]
	public void LeaderboardSignsInOnceThenShowsAndGameOverSubmits ()
	{
		Play.Start ();
		// The first leaderboard click signs in and shows the board; the stub reports 0 for a board
		// with no submission yet.
		string log = Play.Do ("frames 2", "click /Canvas/MainMenuPanel/LeaderBoard", "frames 1");
		Assert.Contains ("Google Play: signing in", log);
		Assert.Contains ("Leaderboard YOUR_LEADERBOARD_ID: best score 0", log);
		// Two floors reached make the score 2. Play.Run captures the log of calling GameOver
		// directly, which submits that score.
		GameDB.Instance.IncreaseLevelReached ();
		GameDB.Instance.IncreaseLevelReached ();
		Assert.Contains ("score 2 submitted", Play.Run (GameController.Instance.GameOver));
		// A second click shows the board without signing in again.
		log = Play.Do ("click /Canvas/MainMenuPanel/LeaderBoard");
		Assert.DoesNotContain ("signing in", log);
		Assert.Contains ("Leaderboard YOUR_LEADERBOARD_ID", log);
	}

	[Fact]
	public void RateUsShareAndContact ()
	{
		Play.Start ();
		Play.Do ("frames 2");
		// Rate Us, Share and Contact are checked only through the lines they log: the rate dialog,
		// the Android share intent and the URL opened.
		Assert.Contains ("Dialog: Rate Us: Please rate us! (market://details?id=burgerJump.com)", Play.Do ("click /Canvas/MainMenuPanel/RateUs"));
		string share = Play.Do ("click /Canvas/MainMenuPanel/Share");
		Assert.Contains ("startActivity android.content.Intent (Action ACTION_SEND; Type text/plain; putExtra EXTRA_SUBJECT: Burger Jump; putExtra EXTRA_TEXT: I am having great fun", share);
		Assert.Contains ("Open URL: http://studio.example/", Play.Do ("click /Canvas/InGameUI/SettingsButton", "click " + Settings + "Contact"));
	}

	[Fact]
	public void ButtonsVibrateAndRestoreOnlyVibrates ()
	{
		Play.Start ();
		Play.Do ("frames 2");
		// The clicks run in an order that keeps each button on screen: Skins opens the panel whose
		// Back comes next, Shop opens the shop that Close shuts, and the settings button opens the
		// panel holding Restore.
		foreach (string button in new[] { "/Canvas/MainMenuPanel/Skins", "/Canvas/CharSelectPanel/Back", "/Canvas/MainMenuPanel/Shop", "/Canvas/BurgerShopPanel/Shop/Close", "/Canvas/InGameUI/SettingsButton" })
			Assert.Contains ("Vibrate", Play.Do ("click " + button, "frames 1"));
		// Restore must print exactly one line, Vibrate, and nothing from billing or anywhere else.
		Assert.Equal ("Vibrate\n", Play.Do ("click " + Settings + "Restore"));
	}

	/// <summary>
	/// Opens the carousel and returns the price shown for a skin. The Player pref is capped at 10,
	/// so skin 11 is reached by one drag from skin 10. Skins 10 and 11 read the cash price, all
	/// others the burger price; the extra prefs run after Player is set.
	/// </summary>
	static string PriceOf (int skin, System.Action prefs = null)
	{
		Play.Start ("Game", () => {
			PlayerPrefs.SetInt ("Player", System.Math.Min (skin, 10));
			prefs?.Invoke ();
		});
		Play.Do ("frames 2", "click /Canvas/MainMenuPanel/Skins", "frames 1");
		if (skin == 11) Play.DragOneSkinLeft ();
		return Play.Text (skin >= 10 ? "/Canvas/CharSelectPanel/UnlockIconCash" : "/Canvas/CharSelectPanel/UnlockIcon/PriceText");
	}

	[Fact]
	public void SkinPriceComesFromTheUnlockPricePrefsElseCashPricesElseDefaults ()
	{
		// Cash skins 10 and 11 show 2.99 and 3.99, and skin 7 defaults to 100 burgers. UnlockPrice
		// lists skin:price pairs split by '|': with it, skin 3 costs 20 instead of the 50 the
		// carousel test expects, while skin 5, not listed, keeps 75.
		Assert.Equal ("2.99", PriceOf (10));
		Assert.Equal ("3.99", PriceOf (11));
		Assert.Equal ("100", PriceOf (7));
		System.Action prices = () => PlayerPrefs.SetString ("UnlockPrice", "3:20|10:5");
		Assert.Equal ("20", PriceOf (3, prices));
		Assert.Equal ("75", PriceOf (5, prices));
	}

	[Fact]
	public void UnlockAddsTheSkinToThePrefsListOnce ()
	{
		// Unlocked starts as 0. Unlocking 3, then 5, then 3 again appends each skin once, giving
		// 0|3|5. After the pref is emptied, unlocking 5 writes just 5, with no leading separator.
		Play.Start ();
		Play.Do ("frames 2");
		Assert.Equal ("0", PlayerPrefs.GetString ("Unlocked"));
		// GameObject.Find skips inactive objects, and the skins are found hidden at the menu after
		// Back, so they are reached by Transform.Find from the active CharSelect_UI.
		Player_UI skin3 = GameObject.Find ("/CharSelect_UI").transform.Find ("skins/charSkin_3").GetComponent<Player_UI> ();
		Player_UI skin5 = GameObject.Find ("/CharSelect_UI").transform.Find ("skins/charSkin_5").GetComponent<Player_UI> ();
		skin3.Unlock ();
		skin5.Unlock ();
		skin3.Unlock ();
		Assert.Equal ("0|3|5", PlayerPrefs.GetString ("Unlocked"));
		Assert.True (skin3.unlocked && skin5.unlocked);
		PlayerPrefs.SetString ("Unlocked", "");
		skin5.Unlock ();
		Assert.Equal ("5", PlayerPrefs.GetString ("Unlocked"));
	}

	[Fact]
	public void PaidBurgerPacksAddTheirBurgers ()
	{
		Play.Start ();
		// answerPaid is set after Play.Start. Each pack, given 3 frames for its answer, adds 50,
		// 120, 350 and 800 burgers, for running totals of 50, 170, 520 and 1320 in GameDB, the
		// prefs and the counter.
		AndroidInAppPurchaseManager.answerPaid = true;
		Play.Do ("frames 2", "click /Canvas/MainMenuPanel/Shop");
		int total = 0;
		foreach (var (pack, burgers) in new[] { ("099", 50), ("199", 120), ("499", 350), ("999", 800) }) {
			Play.Do ("click " + Goods + "iap.burger." + pack, "frames 3");
			total += burgers;
			Assert.Equal (total, GameDB.Instance.GetCurrentCoins ());
			Assert.Equal (total, PlayerPrefs.GetInt ("BurgersCollected"));
			Assert.Equal (total.ToString (), Play.Text ("/Canvas/InGameUI/ShopPanel/Counter"));
		}
	}

	[Fact]
	public void BillingRestoresOnlyWhatIsNotOwnedYet ()
	{
		// Play.Start clears the stub inventory, so the owned SKUs are added after it and before
		// the frames in which billing connects and reports them.
		Play.Start ("Game", () => PlayerPrefs.SetInt ("Dog", 1));
		foreach (string sku in new[] { "iap.doggy", "iap.goldenskin", "iap.noadsforever" })
			AndroidInAppPurchaseManager.Client.Inventory.purchased.Add (sku);
		// With the Dog pref already set and the dog owned, the log must show the player controller
		// initialised only once. The owned items restore Unlocked as 0|10, the no-ads pref and the
		// hidden NoAds goods, found by Transform.Find because they are inactive.
		string log = Play.Do ("frames 4");
		Assert.Single (System.Text.RegularExpressions.Regex.Matches (log, "GC::InitPlayerController"));
		Assert.Equal ("0|10", PlayerPrefs.GetString ("Unlocked"));
		Assert.Equal (1, PlayerPrefs.GetInt ("iap.noadsforever"));
		Assert.False (GameObject.Find ("/Canvas").transform.Find ("BurgerShopPanel/Shop/GoodsPanel/NoAds").gameObject.activeSelf);

		// With nothing saved, an owned iap.doggy alone is enough for the dog to be marked bought
		// and built.
		Play.Start ();
		AndroidInAppPurchaseManager.Client.Inventory.purchased.Add ("iap.doggy");
		Play.Do ("frames 4");
		Assert.True (GameController.Instance.isDogPurchased);
		Assert.NotNull (PlayerController.Instance.dog);
	}
}
