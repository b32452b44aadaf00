/*
 * Connects the game to Google Play services and Android in-app billing, and passes their results
 * on to the store and the leaderboard. Init subscribes the handlers, registers seven products with
 * the billing client, reconnects to Google Play if the saved login flag is on, and then connects
 * billing. OnDestroy removes the same subscriptions. A successful billing setup starts a
 * product-detail query, and its handler restores owned non-consumables. Successful purchases
 * either complete at once or are consumed first and completed in the consume callback. A
 * PlayerPrefs flag gates leaderboard access, and a field keeps a pending show request across the
 * asynchronous connection.
 */
using UnityEngine;

public class Integrator : Singleton<Integrator> {
   private const string leaderboardId = "YOUR_LEADERBOARD_ID";
   /// <summary>
   /// Set when the leaderboard is requested while disconnected, so the connection callback can
   /// submit and show it once connected.
   /// </summary>
   private bool isShowLeaderBoardAfterConnect = false;
   /// <summary>
   /// Makes Init run its subscriptions once; a second run would attach every handler twice.
   /// </summary>
   private bool initialized = false;
   private string rateUrl = "market://details?id=burgerJump.com";
   
   /// <summary>
   /// A missing key reads as 0, so a fresh install starts logged out.
   /// </summary>
   private bool IsLeaderboardLoggedIn() {
      return (PlayerPrefs.GetInt("IsLeaderboardLoggedIn", 0) == 1) ? true : false;
   }
   
   private void SetLeaderboardLoggedIn(bool v) {
      PlayerPrefs.SetInt("IsLeaderboardLoggedIn", v ? 1 : 0);
   }
   
   public void Init() {
      if (initialized) {
         return;
      }

      
      // LISTEN EVENTS 
      GooglePlayConnection.ActionConnectionResultReceived   += ActionConnectionResultReceived;
      GooglePlayManager.ActionScoreSubmited += OnScoreSubmited;
      AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
      AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;
      AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;

      
      // Product ids are registered with the billing client before it connects further down.
      AndroidInAppPurchaseManager.Client.AddProduct(Singleton<Store>.Instance.iapBurger_099);
      AndroidInAppPurchaseManager.Client.AddProduct(Singleton<Store>.Instance.iapBurger_199);
      AndroidInAppPurchaseManager.Client.AddProduct(Singleton<Store>.Instance.iapBurger_499);
      AndroidInAppPurchaseManager.Client.AddProduct(Singleton<Store>.Instance.iapBurger_999);
      AndroidInAppPurchaseManager.Client.AddProduct(Singleton<Store>.Instance.iapDoggy);
      AndroidInAppPurchaseManager.Client.AddProduct(Singleton<Store>.Instance.iapGoldenSkin);
      AndroidInAppPurchaseManager.Client.AddProduct(Singleton<Store>.Instance.iapNoAdsForever);
      
      /** connect to google leaderboard */
      if (IsLeaderboardLoggedIn()) {
         // Only happens after an earlier ShowLeaderboard call saved the flag and no failed
         // connection has cleared it since.
         GooglePlayConnection.Instance.Connect();
      }
      
      
      string key = "YOUR_BILLING_PUBLIC_KEY";
      
      // The setup result arrives later through OnBillingConnected.
      AndroidInAppPurchaseManager.Client.Connect(key);
      
      initialized = true;
   }
   
   /**
    * Submit level reached to leaderboard
    **/
   public void SubmitLevelReached() {
      int levelsReached = Singleton<GameDB>.Instance.GetLevelsReached();
      
      // Nothing is submitted below level 1 or while the saved login flag is off, for example on an
      // install where the leaderboard button was never pressed.
      if (levelsReached < 1 || !IsLeaderboardLoggedIn()) {
         return;
      }
      
      if (Debug.isDebugBuild) {
         AndroidMessage.Create("SubmitLevelReached", levelsReached.ToString());
      }
      GooglePlayManager.Instance.SubmitScoreById(leaderboardId, levelsReached);
   }
   
   public void PurchaseHeroSkin() {
   }
   
   /// <summary>
   /// When the flag is off, this marks the request as pending and connects. On success the
   /// connection handler submits the score and calls this method again, which then takes the first
   /// branch because this call has already saved the flag.
   /// </summary>
   public void ShowLeaderboard() {
      if (IsLeaderboardLoggedIn()) {
         GooglePlayManager.instance.ShowLeaderBoardById(leaderboardId);         
      }
      else {
         isShowLeaderBoardAfterConnect = true;
         if (Debug.isDebugBuild) {
            AndroidMessage.Create("ShowLeaderboard btp pressed", "Not connected to GooglePlayConnection - connecting");
         }
         GooglePlayConnection.Instance.Connect();
      }
      // Saved before the connection result is known; a failed result clears it again.
      SetLeaderboardLoggedIn(true);
   }

   /// <summary>
   /// Detaches the handlers Init added to the static events, so those events no longer reach this
   /// destroyed instance.
   /// </summary>
   private void OnDestroy() {
		if (Debug.isDebugBuild) {
			AndroidMessage.Create("OnDestroy", "OnDestroy");
		}
      GooglePlayConnection.ActionConnectionResultReceived -= ActionConnectionResultReceived;
      GooglePlayManager.ActionScoreSubmited -= OnScoreSubmited;
      AndroidInAppPurchaseManager.ActionProductPurchased -= OnProductPurchased;
      AndroidInAppPurchaseManager.ActionProductConsumed -= OnProductConsumed;
      AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
	}


	private void ActionConnectionResultReceived(GooglePlayConnectionResult result) {
		if (result.IsSuccess) {
			if (Debug.isDebugBuild) {
				AndroidMessage.Create("GooglePlayConnectionResult", "true");
			}

			// Only a connection started by ShowLeaderboard sets this, so the automatic reconnect
			// from Init neither submits nor opens the board.
			if (isShowLeaderBoardAfterConnect) {
				if (Debug.isDebugBuild) {
					AndroidMessage.Create("GooglePlayConnectionResult", "Additionaly we will submit score and show Leaderboard");
				}
				SubmitLevelReached();
				ShowLeaderboard();
			}
		} else {
			if (Debug.isDebugBuild) {
				AndroidMessage.Create("GooglePlayConnectionResult false", result.ToString() + " Connection failed with code: ", result.code.ToString());
			}

         // Stops Init from reconnecting on the next start, and makes the next ShowLeaderboard call
         // try to connect again.
         SetLeaderboardLoggedIn(false);
		}

		// Reset after every result, success or failure, so a pending request is acted on at most
		// once.
		isShowLeaderBoardAfterConnect = false;
	}
	
   void OnScoreSubmited(GP_LeaderboardResult result) {
		if (Debug.isDebugBuild) {
			AndroidMessage.Create("on score submited", result.Message);
		}
   }
   
   void OnBillingConnected(BillingResult result) {
      // Detaches itself first, so it handles a single setup result.
      AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
      
		if (result.isSuccess) {
			if (Debug.isDebugBuild) {
				AndroidMessage.Create("OnBillingConnected", "true");
			}
			
			// Loading Inventory Items
			AndroidInAppPurchaseManager.Instance.RetrieveProducDetails();
			
			// Listen for products info retrieved event
			AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetriveProductsFinised;
		}
		else {
			if (Debug.isDebugBuild) {
				AndroidMessage.Create("OnBillingConnected", "false");
			}
		}
		
		if (Debug.isDebugBuild) {
		   Singleton<Store>.Instance.RestorePurchases(Singleton<Store>.Instance.iapDoggy);
		   Singleton<Store>.Instance.RestorePurchases(Singleton<Store>.Instance.iapGoldenSkin);
		   Singleton<Store>.Instance.RestorePurchases(Singleton<Store>.Instance.iapNoAdsForever);
		}
   }

	/// <summary>
	/// Detaches itself after one call. On success it restores each of iapDoggy, iapGoldenSkin and
	/// iapNoAdsForever that the retrieved inventory reports as purchased. The iapBurger products
	/// are not checked here.
	/// </summary>
	private static void OnRetriveProductsFinised(BillingResult result) {
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetriveProductsFinised;

		if (result.isSuccess) {
			if (Debug.isDebugBuild) {
				AndroidMessage.Create("OnRetriveProductsFinised", "true");
			}
			
	      if (AndroidInAppPurchaseManager.Instance.Inventory.IsProductPurchased(Singleton<Store>.Instance.iapDoggy)) {
	         Singleton<Store>.Instance.RestorePurchases(Singleton<Store>.Instance.iapDoggy);
	      }
	      if (AndroidInAppPurchaseManager.Instance.Inventory.IsProductPurchased(Singleton<Store>.Instance.iapGoldenSkin)) {
	         Singleton<Store>.Instance.RestorePurchases(Singleton<Store>.Instance.iapGoldenSkin);
	      }
	      if (AndroidInAppPurchaseManager.Instance.Inventory.IsProductPurchased(Singleton<Store>.Instance.iapNoAdsForever)) {
	         Singleton<Store>.Instance.RestorePurchases(Singleton<Store>.Instance.iapNoAdsForever);
	      }
		}
	}
   
   void OnProductPurchased(BillingResult result) {
		// iapDoggy, iapGoldenSkin and iapNoAdsForever are completed at once. Every other SKU is
		// sent to Consume and completes only in OnProductConsumed.
		if (result.isSuccess) {
			if (Debug.isDebugBuild) {
				AndroidMessage.Create("Product Purchase", "true");
			}

         // complete non-consumables immediatly
         if (result.purchase.SKU == Singleton<Store>.Instance.iapDoggy || result.purchase.SKU == Singleton<Store>.Instance.iapGoldenSkin || result.purchase.SKU == Singleton<Store>.Instance.iapNoAdsForever) {
            Singleton<Store>.Instance.CompletePurchase(result.purchase.SKU);
         }
         else {
            AndroidInAppPurchaseManager.Client.Consume(result.purchase.SKU);
         }
		}
		else {
			if (Debug.isDebugBuild) {
				AndroidMessage.Create("Product Purchase Failed", result.response.ToString() + " " + result.message);
				Singleton<Store>.Instance.CompletePurchase(result.purchase.SKU);
			}
			// Runs after every failed purchase, in debug and release builds alike.
			Singleton<Store>.Instance.SetButtonInteractable();
		}
   }
   
   /// <summary>
   /// Second step for the consumed SKUs: CompletePurchase runs here only after the billing client
   /// reports that consumption succeeded.
   /// </summary>
   void OnProductConsumed(BillingResult result) {
		if (result.isSuccess) {
			if (Debug.isDebugBuild) {
				AndroidMessage.Create("Product Consumed", "true");
			}
			
			Singleton<Store>.Instance.CompletePurchase(result.purchase.SKU);
		}
		else {
			if (Debug.isDebugBuild) {
				AndroidMessage.Create("Product Consumed Failed", result.response.ToString() + " " + result.message);
				Singleton<Store>.Instance.CompletePurchase(result.purchase.SKU);
			}
		}
   }

	public void RateUs() {
      string message = "Please rate us!";
      var popup = AndroidRateUsPopUp.Create("Rate Us", message, rateUrl);
      // The player's choice is delivered to onRatePopUpClose.
      popup.ActionComplete += onRatePopUpClose;
	}

   void onRatePopUpClose (AndroidDialogResult result) {
      switch(result){
      case AndroidDialogResult.RATED:
         break;
      case AndroidDialogResult.REMIND:
         break;
      case AndroidDialogResult.DECLINED:
         break;
      }
   }

   public void Share() {
      string message = "I am having great fun with Burger Jump! Come and play with me!";

      if (Debug.isDebugBuild) {
         AndroidMessage.Create("Open share dialog", "true");
      }
      
      string subject = "Burger Jump";

      // Builds a plain-text ACTION_SEND intent through the Java bridge with subject and text
      // extras. It is started from the Unity player's current activity, so Android offers the apps
      // that accept shared text.
      AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
      AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
      // Each Intent setter returns the intent, hence Call<AndroidJavaObject>; the returned objects
      // are not kept.
      intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
      intentObject.Call<AndroidJavaObject>("setType", "text/plain");
      intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
      intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), message);

      AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
      AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
      currentActivity.Call("startActivity", intentObject);
   }
}
