/*
 * Keeps the player's saved state in one singleton MonoBehaviour: lives, coins, gems, ball level,
 * skins, level progress, scores and login status. Values are stored as strings in KeyValueStorage
 * or as Soomla currency balances, and changes are mirrored to GameSparks when logged in. Start
 * builds the pack table, starts ConnectionRoutine, initializes the Soomla store and subscribes to
 * its events; ConnectionRoutine waits for GameSparks and then picks Google Play, Facebook or
 * device login. The Facebook and device logins end in DoAfterLoginSync, which exchanges cached and
 * cloud values and then sets _isInitialized so Update starts regenerating lives. Static members
 * read through instance, so Awake must have run first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using SimpleJSON;
using Soomla;
using Soomla.Store;
using Facebook.Unity;
using GameSparks.Core;
using GameSparks.Api.Responses;
using System.Runtime.InteropServices;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.UI;

public partial class PlayerData : MonoBehaviour
{
	//
	//	DATA
	//
	public static PlayerData instance; //singleton
	/// <summary>
	/// Cap for the life balance: HasMaxLives compares against it, GetLifeCount pulls larger
	/// balances back down to it, and the Full Lives pack in StoreAssets gives this many lives.
	/// </summary>
	public const int MAX_LIFE_COUNT = 7;
	
	/// <summary>
	/// Ordered by rising coinAmount thresholds; Refresh takes the ball level to be the last index
	/// whose threshold the coin balance has reached.
	/// </summary>
	public LevelUpData[] levelUpData;
	public BallSkinData[] ballSkinData;
	public Texture2D defaultProfileTexture;
	/// <summary>
	/// GetSkinPrice multiplies this by how many ball levels a skin lies above the current one.
	/// </summary>
	public int skinPricePerLevel = 5;
	string _playerName = "You"; //the player's social media name
	
	/// <summary>
	/// Multicast callbacks raised by the login and logout code; every raise is null-checked because
	/// no listener may be attached.
	/// </summary>
	public System.Action AfterAllLogins;
	public System.Action AfterFacebookLogin;
	public System.Action AfterAllLogouts;
	public System.Action AfterFacebookLogout;
	
	/// <summary>
	/// Indexed by (int)CurrencyPack and filled in Start with the four market packs only; the Full
	/// Lives pack is not in it.
	/// </summary>
	VirtualCurrencyPack[] _currencyPacks; //cached packs so that we don't have to get them individually
	/// <summary>
	/// Stays null until OnMarketItemsRefreshFinished runs, and any pack the store did not return is
	/// left as a null entry.
	/// </summary>
	MarketItem[] _marketItemsFromStore; //cached gem packs from store so we get the info of prices at runtime
	
	//cached currency counts to knows when to give visual feedback to the player
	int _lifeCount;
	/// <summary>
	/// Refresh fills these from the Soomla balances, and GetCoinCount and GetGemCount return these
	/// copies rather than querying the store.
	/// </summary>
	int _coinCount;
	int _gemCount;

	/// <summary>
	/// Loaded from the "selectedBallSkinIndex" key in Refresh and written by
	/// SetSelectedBallSkinIndex.
	/// </summary>
	int _selectedBallSkinIndex;
	/// <summary>
	/// Coins earned while logged out or while a sync failed. They are persisted under "cachedCoins"
	/// and sent to GameSparks with the next coin sync or in DoAfterLoginSync.
	/// </summary>
	int _cachedCoins; //local currency gotten before the game sparks lock
	/// <summary>
	/// Persisted under "cachedGems"; SyncGems adds it to the next gem event and DoAfterLoginSync
	/// sends it whole, clearing it on success.
	/// </summary>
	int _cachedGems; //local currency to synchronize when the player logs in

	bool _hasInfiniteLives;
	bool _hasAdsRemoved;
	bool _marketItemsRefreshed;
	bool _storeInitialized;
	/// <summary>
	/// AfterLoginAttempt and the end of DoAfterLoginSync set this, so lives regenerate only after
	/// the first login attempt has finished, whether it succeeded or not.
	/// </summary>
	bool _isInitialized; //if false update will not run
	bool _loginCodeDone; //lets other parts of the game know if they can use social features
	bool _loggedIn;
	bool _connectedToFacebook;
	bool _connectedToPlatformSocial;
	
	int _currentBallLevel;
	/// <summary>
	/// Saved under "nextRegenTime" with DateTime.ToString and read back with DateTime.Parse, so
	/// both depend on the current culture's date format.
	/// </summary>
	DateTime _nextRegenTime; //time to gain a new life
	
	/// <summary>
	/// Profile pictures already downloaded, keyed by Facebook user ID; created in Start, so picture
	/// requests need Start to have run.
	/// </summary>
	Dictionary<string, Texture2D> _texDictionary;
	/// <summary>
	/// Lets only one GetUserFacebookTextureRoutine download at a time; the others poll until it
	/// clears.
	/// </summary>
	bool _isLoading;
	
	//achievements
	public static string[] Achievements =
	{
		"ACHIEVEMENT_ID_WORLD1", //world1
		"ACHIEVEMENT_ID_WORLD2", //world2
		"ACHIEVEMENT_ID_WORLD3", //world3
		"ACHIEVEMENT_ID_WORLD4", //world4
		"ACHIEVEMENT_ID_WORLD5" //world5
	};
	/// <summary>
	/// Reports 100 percent progress, which completes the achievement; the result callback ignores
	/// the outcome.
	/// </summary>
	public static void CompleteAchievement(Achievement a)
	{
		string id = Achievements[(int)a];

		Social.ReportProgress(id, 100.0f, (bool succeeded) => {});
	}
	
	//
	//	GETTER
	//
	public static string PlayerName(){ return instance._playerName; }
	/// <summary>
	/// Needs OnMarketItemsRefreshFinished to have run; MarketItemsRefreshed tells callers whether
	/// it has.
	/// </summary>
	public static MarketItem GetMarketItem(CurrencyPack pack)
	{
		return instance._marketItemsFromStore[(int)pack];
	}
	
	//
	//	HELPER FUNCTIONS
	//
	public static void DoFacebookInviteDialog()
	{
		FB.Mobile.AppInvite(
			new Uri("https://fb.me/YOUR_APP_LINK_ID"),
			new Uri("http://www.game-studio.example/img/invite.png"),
			(r)=>{});
	}
	public static bool MarketItemsRefreshed(){ return instance._marketItemsRefreshed; }
	
	/// <summary>
	/// Returns an empty string rather than null when not connected, so callers can call Equals on
	/// the result directly.
	/// </summary>
	public static string FacebookUserID()
	{
      	if(!IsConnectedToFacebook())
			return string.Empty;

		return AccessToken.CurrentAccessToken.UserId;
	}	
	public static void AddToAfterAllLogouts(Action after) { instance.AfterAllLogouts += after; }
	public static void AddToAfterAllLogins(Action after) { instance.AfterAllLogins += after; }
	public static void RemoveFromAfterAllLogins(Action after) { instance.AfterAllLogins -= after; }
	
	public static void AddToAfterFacebookLogin(Action afterLogin) { instance.AfterFacebookLogin += afterLogin; }
	public static void RemoveFromAfterFacebookLogin(Action afterLogin) { instance.AfterFacebookLogin -= afterLogin; }
	
	public static void AddToAfterFacebookLogout(Action afterLogout) { instance.AfterFacebookLogout += afterLogout; }
	public static void RemoveFromAfterFacebookLogout(Action afterLogout) { instance.AfterFacebookLogout -= afterLogout; }




	/// <summary>
	/// A null userID gives the default picture at once without starting a download; the routine is
	/// run on the singleton.
	/// </summary>
	public static void GetUserFacebookTexture(string userID, RawImage image)
	{
		if(instance == null) return;

		if(userID != null)
			instance.StartCoroutine(instance.GetUserFacebookTextureRoutine(userID, image));
		else
			image.texture = instance.defaultProfileTexture;
	}
	/// <summary>
	/// Gets a Facebook profile picture in two requests: the Graph picture endpoint first returns
	/// JSON holding the image URL, then the image itself is downloaded. Cached textures skip both
	/// requests, and every failure shows defaultProfileTexture.
	/// </summary>
	IEnumerator GetUserFacebookTextureRoutine(string userID, RawImage image)
	{
		if(IsLoggedIn() && IsConnectedToFacebook())
		{
			// Polls every tenth of a second while another call holds _isLoading, which keeps the
			// texture cache from being filled twice at once.
			while(_isLoading)
				yield return new WaitForSeconds(0.1f);

			_isLoading = true;

			Texture2D tex = null;
			if(_texDictionary.TryGetValue(userID, out tex))
			{
				image.texture = tex;
			}
			else
			{
												// With redirect=false the Graph API answers with a
												// JSON description of the picture instead of
												// redirecting to the image, so data.url can be read
												// from it.
												string url = "https://graph.facebook.com/"+userID+"/picture?type=square&redirect=false&width=64&height=64";
												WWW wwwForLocation = new WWW(url);
												yield return wwwForLocation;
												JSONNode json = JSON.Parse(wwwForLocation.text);
												JSONNode jsonData = json != null ? json["data"] : null;
												// A missing body, data object or url all fall back
												// to the default picture.
												if(jsonData != null && jsonData["url"] != null)
												{
													JSONNode location = jsonData["url"];
													WWW www = new WWW ((string)location);
													yield return www;
							
													if (www.error != null)
									 				{
									 					image.texture = defaultProfileTexture;
														www.Dispose();
													}
													else
													{
														// LoadImageIntoTexture replaces the 64 by 64 size
														// with the size of the downloaded image.
														tex = new Texture2D(64, 64);
														www.LoadImageIntoTexture(tex); 
														image.texture = tex;
													
														// Cached under the user ID so later requests for the
														// same player reuse this texture.
														_texDictionary[userID] = tex;
														www.Dispose();
														www = null;
													}//end downloading picture inner if
			
												}
												else
												{
													image.texture = defaultProfileTexture;
												}
				
												wwwForLocation.Dispose();
												wwwForLocation = null;
			}//end downloading picture
			_isLoading = false;
       	}
		else
		{
			// Without both a GameSparks login and a Facebook connection no request is made.
			image.texture = defaultProfileTexture;
       	}
	}
	
	/// <summary>
	/// FacebookLogin is passed as the init callback, so login starts only after the Facebook SDK
	/// has finished initializing.
	/// </summary>
	public static void ConnectToFacebook()
	{
		if(!FB.IsInitialized)
		{
			FB.Init(	
				instance.FacebookLogin
			);
		}
		else
		{
			instance.FacebookLogin();
		}

	}
	
	//
	//	NOTIFICATIONS
	//
	
	//called when the game wants to ask the player for notifications
	public static void SetReceiveNotifications(bool val)
	{
		// Both keys are written whatever the answer, so HasChosenNotificationPreferences turns
		// true and the prompt in PickUpDailyDiamond is not shown again.
		SetInt("choseNotificationPreferences", 1);
		SetInt("wantedToReceiveNotifications", val ? 1 : 0);
		
 		if (val)
        {
            // Initialize with the default icon specified in the manifest file
            GCM.Initialize();
        	
        	// Set the function to call in case of an oopsie
			GCM.SetErrorCallback((string errorId) =>
			{
			});
        	
			// Set the function to call when a message is received
			GCM.SetMessageCallback((Dictionary<string, object> table) =>
			{
			});
        	
			// Set the function to call when the device's Registration ID changes
			GCM.SetRegisteredCallback((string registrationId) =>
			{
    			// Hands each new GCM registration ID to GameSparks as the push ID; as a durable
    			// request it is kept and resent if it cannot go out at once.
    			new GameSparks.Api.Requests.PushRegistrationRequest()
    				.SetPushId(registrationId)
					.SetDurable(true)
					.Send((r)=>
					{});
			});
        	
			// Set the function to call when the device's unregistration ID changes
			GCM.SetUnregisteredCallback((string registrationId) =>
			{
			});
        	
			// Set the function to call when deleted messages are reported
			GCM.SetDeleteMessagesCallback((int total) =>
			{
			});
        	
			// Set my project ID and register for notificatons
			string[] senderIdList = { "YOUR_GCM_SENDER_ID" };

			// Registration starts only after every callback above is set, so the registration ID
			// callback is in place when GCM reports it.
			GCM.Register(senderIdList);
        }
	}
	public static bool HasChosenNotificationPreferences(){ return GetInt("choseNotificationPreferences") == 1; }
	public static bool WantedToReceiveNotifications(){ return GetInt("wantedToReceiveNotifications") == 1; }
	
	//
	//	Tutorials
	//
	public static void SetTutorialsUnseen()
	{
		// Resets the seen flag of each tutorial below TICK_COUNT, using keys of the form
		// "tutorial" + index + "Seen".
		for(int i = 0; i < (int)TutorialSystem.Tutorial.TICK_COUNT; ++i)
		{
			SetInt("tutorial" + i + "Seen", 0);
		}	
	}
	public static bool IsTutorialSeen(TutorialSystem.Tutorial t)
	{
		return GetInt("tutorial" + (int)t + "Seen") == 1;
	}
	public static void SetTutorialSeen(TutorialSystem.Tutorial t)
	{
		SetInt("tutorial" + (int)t + "Seen", 1);
	}
	//
	//	Login/Logout
	//
	public static void ConnectWithoutFacebook()
	{
		// Only clears the Facebook choice; the caller still has to start a login such as
		// DoLoginWithDeviceID.
		PlayerData.SetChoseToConnectFacebook(false);
	}
	public static void SetChoseToConnectFacebook(bool val)
	{
		// These two choices go to PlayerPrefs directly, not through KeyValueStorage, and Save
		// writes them out at once.
		PlayerPrefs.SetInt("choseToConnect", val ? 1 : 0);
		PlayerPrefs.Save();
	}
	
	public static bool ChoseToConnectFacebook(){ return PlayerPrefs.GetInt("choseToConnect", 0) == 1; }
	
	//SETS THE CHOICE OF THE PLAYER TO SYNC TO PLATFORM SOCIAL SAVES
	//WHICH AUTOMATICALLY LOGS THEM WITHOUT NEEDING THE DIALOG
	public static void SetChoseToConnectPlatformSocial(bool val)
	{
		PlayerPrefs.SetInt("choseToConnectPlatformSocial", val ? 1 : 0);
		PlayerPrefs.Save();
	}
	
	public static bool ChoseToConnectPlatformSocial(){ return PlayerPrefs.GetInt("choseToConnectPlatformSocial", 0) == 1; }
	
	public static bool LoginCodeDone(){ return instance._loginCodeDone; }
	public static bool IsLoggedIn(){ return instance._loggedIn; }
	/// <summary>
	/// Null-checked, unlike IsLoggedIn and LoginCodeDone, so it can be called before Awake.
	/// </summary>
	public static bool IsConnectedToFacebook(){ return instance != null && instance._connectedToFacebook; }
	public static bool IsConnectedToPlatformSocial(){ return instance != null && instance._connectedToPlatformSocial; }
	/// <summary>
	/// Clears the connection flag and the saved choice before raising the callbacks, so listeners
	/// see the disconnected state; _loggedIn is left as it is.
	/// </summary>
	public static void LogoutFromFacebook()
	{
		instance._connectedToFacebook = false;
		FB.LogOut();
		
		PlayerData.SetChoseToConnectFacebook(false);

		if(instance.AfterFacebookLogout != null)
			instance.AfterFacebookLogout();
		if(instance.AfterAllLogouts != null)
			instance.AfterAllLogouts();
	}
	public static void LogoutFromPlatformSocial()
	{
		// Does nothing unless connected; the cast assumes Social.Active is the Play Games
		// platform.
		if(IsConnectedToPlatformSocial())
		{
			PlayGamesPlatform platform = (PlayGamesPlatform)Social.Active;

			platform.SignOut();

			PlayerData.SetChoseToConnectPlatformSocial(false);
			instance._connectedToPlatformSocial = false;
			
			if(instance.AfterAllLogouts != null)
				instance.AfterAllLogouts();
		}
	}
	/// <summary>
	/// Activates Google Play Games and then takes one of three paths. Not yet signed in:
	/// authenticate, then exchange a server auth code with GameSparks. Already signed in and chosen
	/// before: do the exchange unless Facebook is connected. Signed in but never chosen: device
	/// login instead.
	/// </summary>
	public static void ConnectToPlatformSocial()
	{
			// InitializeInstance must get this config before Activate makes Play Games the
			// Social.Active platform.
			PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
				.RequireGooglePlus()
				.Build();
	
			PlayGamesPlatform.InitializeInstance(config);
			// Activate the Google Play Games platform
			PlayGamesPlatform.Activate();
	
			// Authenticate
			if(!Social.localUser.authenticated)
			{
				Social.localUser.Authenticate((bool success) =>
				{
					if(success)
					{
						instance._connectedToPlatformSocial = true;

						PlayGamesPlatform platform = (PlayGamesPlatform)Social.Active;
						// The server auth code lets GameSparks check the Google account; any
						// status other than Success ends this path without a GameSparks login.
						platform.GetServerAuthCode((status, token) =>
						{
							if(status == CommonStatusCodes.Success)
							{
								// SetSwitchIfPossible(true) lets GameSparks switch to a player
								// already linked to this Google account.
								new GameSparks.Api.Requests.
									GooglePlusConnectRequest()
										.SetCode(token)
										.SetSyncDisplayName(false)
										.SetSwitchIfPossible(true)
										.SetDoNotLinkToCurrentPlayer(false)
										.SetDurable(true)
										.Send((r)=>
										{
											// On a GameSparks error the player falls back to
											// device login, unless Facebook is connected.
											if(r.HasErrors)
											{
												//ERROR
												//goto web connect instead
												if(!IsConnectedToFacebook())
												{
													ConnectWithoutFacebook();
													instance.DoLoginWithDeviceID();
												}
											}
											else
											{
												// This path raises AfterAllLogins but does not run
												// DoAfterLoginSync, so cached coins, gems and skins
												// wait for a later sync.
												instance._connectedToPlatformSocial = true;
												instance._loggedIn = true;

												PlayerData.SetChoseToConnectPlatformSocial(true);
												
												if(instance.AfterAllLogins != null)
													instance.AfterAllLogins();
											}
										});
							}
						});
					}
				});
			}
			else if(ChoseToConnectPlatformSocial())
			{
				//ALREADY AUTHENTICATED
				instance._connectedToPlatformSocial = true;

				// The user is already signed in and chose this platform before, so authentication
				// is skipped.
				PlayGamesPlatform platform = (PlayGamesPlatform)Social.Active;

				// When Facebook is connected, the GameSparks account is left to the Facebook
				// login.
				if(!IsConnectedToFacebook())
				{
					platform.GetServerAuthCode((status, token) =>
						{
							if(status == CommonStatusCodes.Success)
							{
								new GameSparks.Api.Requests.
									GooglePlusConnectRequest()
										.SetCode(token)
										.SetSyncDisplayName(false)
										.SetSwitchIfPossible(true)
										.SetDoNotLinkToCurrentPlayer(false)
										.SetDurable(true)
										.Send((r)=>
										{
											if(r.HasErrors)
											{
												//ERROR
												//goto web connect instead
												if(!IsConnectedToFacebook())
												{
													ConnectWithoutFacebook();
													instance.DoLoginWithDeviceID();
												}
											}
											else
											{
												instance._connectedToPlatformSocial = true;
												instance._loggedIn = true;
																	
												PlayerData.SetChoseToConnectPlatformSocial(true);

												if(instance.AfterAllLogins != null)
													instance.AfterAllLogins();
												}
										});
						}});
				}
			}
			else
			{
				// Signed in to Play Games without having chosen it: use a device login and keep
				// the choice recorded as false.
				ConnectWithoutFacebook();
				instance.DoLoginWithDeviceID();
				
				PlayerData.SetChoseToConnectPlatformSocial(false);
			}
	}
	public static string GetPlatformSocialName()
	{
			// Fixed display name for the platform that ConnectToPlatformSocial uses.
			return "Google Play";
	}
	
	//
	//	PlayerPrefs setters/getters
	//
	public static void SetInt(string key, int value) { KeyValueStorage.SetValue(key, value.ToString()); }
	/// <summary>
	/// Every value is stored as its ToString text; the getters below parse it back.
	/// </summary>
	public static void SetLong(string key, long value) { KeyValueStorage.SetValue(key, value.ToString()); }
	public static void SetFloat(string key, float value) { KeyValueStorage.SetValue(key, value.ToString()); }
	public static void SetString(string key, string value) { KeyValueStorage.SetValue(key, value); }

	/// <summary>
	/// A missing, empty or unparseable value all read as 0, so unset flags and counters start at
	/// zero.
	/// </summary>
	public static int GetInt(string key)
	{
		try
		{
			string val = KeyValueStorage.GetValue(key);
			if(val == null || val.Equals(string.Empty))
				return 0;

			return Convert.ToInt32(val);
		}
		catch(Exception e)
		{
			return 0;
		}
	}
	public static long GetLong(string key)
	{
		try
		{
			string val = KeyValueStorage.GetValue(key);
			if(val == null || val.Equals(string.Empty))
				return 0;
			
			return Convert.ToInt64(val);
		}
		catch(Exception e)
		{
			return 0;
		}
	}
	public static float GetFloat(string key)
	{
		try
		{
			string val = KeyValueStorage.GetValue(key);
			if(val == null || val.Equals(string.Empty))
				return 0;
			
			// Parsed as a double and narrowed to float.
			return (float)Convert.ToDouble(val);
		}
		catch(Exception e)
		{
			return 0;
		}
	}
	/// <summary>
	/// Returns the stored value as is, and an empty string only when reading throws.
	/// </summary>
	public static string GetString(string key)
	{
		try
		{
			return KeyValueStorage.GetValue(key);
		}
		catch(Exception e)
		{
			return string.Empty;
		}
	}
	
	//
	//	Soomla calls for analytics and buying
	//	
	public static void BuyCurrencyPack(CurrencyPack pack)
	{
		// The transparent loading screen is hidden again right after Buy returns; the Soomla
		// market purchase events also hide it when they fire.
		MenuManager.instance.loadingScreenTransparent.ShowInstantly();
		
		// Needs the table filled in Start; the index comes from the CurrencyPack enum.
		instance._currencyPacks[(int)pack].Buy(string.Empty);
			
		MenuManager.instance.loadingScreenTransparent.HideInstantly();
	}
	/// <summary>
	/// Buys a virtual item with its set price. When Buy throws InsufficientFundsException, the gems
	/// menu opens and no analytics event is sent, because that line comes after Buy.
	/// </summary>
	public static void BuyIAP(PurchasableVirtualItem good)
	{
		MenuManager.instance.loadingScreenTransparent.ShowInstantly();
		
		try
		{
			good.Buy(string.Empty);
			
			AnalyticsManager.TrackIAPBought(good);
			
			// An Infinite Lives purchase is also logged to GameSparks as a durable event.
			if(good.ItemId.Equals(StoreAssets.INFINITE_LIVES.ItemId))
			{
				new GameSparks.Api.Requests.LogEventRequest_buyInfiniteLives()
					.SetDurable(true)
					.Send((r) => {});
			}
		}
		catch(InsufficientFundsException e)
		{
			//insufficient gems to buy
			MenuManager.instance.menuGems.Open();
		}
		
		MenuManager.instance.loadingScreenTransparent.HideInstantly();
	}

	public static bool CanAfford(string id)
	{
		return StoreInventory.CanAfford(id);
	}
	public static void OnAdWatchedForLives()
	{
		AnalyticsManager.TrackAdWatchedForEnergy();

		// Three lives, but AddLives only checks the cap before giving: at 6 lives the balance
		// becomes 9, and GetLifeCount later resets it to 7.
		AddLives(3);
	}
	public static void OnAdWatchedForMoves()
	{
		AnalyticsManager.TrackAdWatchedForMoves();
	}
	/// <summary>
	/// Keeps the best score per level on the device and keeps "totalScore" as the sum of those
	/// bests. Example: best 300, new 500 gives a stored 500 and adds 200 to the total. A lower
	/// score posts the stored best instead. The local save happens even when logged out, but the
	/// callbacks only run when logged in.
	/// </summary>
	public static void PostLevelScore(int levelIndex, int levelScore, Action onSuccess = null, Action onFailure = null)
	{
		int prevLvlScore = GetLevelScoreFromDevice(levelIndex);
		
		//save it to local prefs
		int score = levelScore;
		
		// An equal score rewrites the same value and leaves the total unchanged.
		if(score >= prevLvlScore)
		{
			PlayerData.SetInt("level" + levelIndex + "Score", levelScore);
			PlayerData.SetInt("totalScore", PlayerData.GetInt("totalScore") - prevLvlScore + levelScore);
		}
		else
		{
			score = prevLvlScore; //we will post the previous score
		}
		
		if(!IsLoggedIn())
			return;
      	
      	//POST THE SCORE:
      	new GameSparks.Api.Requests.LogEventRequest_postScore()
      		.Set_level(levelIndex)
      		.Set_score(score)
      		.Send((response) =>
      		{
      				if(response.HasErrors)
      				{
      					if(onFailure != null)
      						onFailure();
      				}
      				else if(onSuccess != null)
      					onSuccess();
      		});
	}
	public static int GetLevelScoreFromDevice(int levelIndex)
	{
		return PlayerData.GetInt("level" + levelIndex + "Score");
	}
	/// <summary>
	/// Turns a level leaderboard reply into at most ten entries: up to nine from the server plus
	/// the local player if missing. The player goes before the first entry with a lower score,
	/// taking rank i + 1 and pushing later ranks down by one. Example: scores 900, 700, 400 with a
	/// device score of 800 put the player second, and the former second and third become third and
	/// fourth. A reply of another type gives null.
	/// </summary>
	public static Leaderboard ConstructLevelLeaderboard(GSTypedResponse r, int levelIndex)
	{
		LeaderboardDataResponse response = r as LeaderboardDataResponse;
		
		if(response != null)
		{
			Leaderboard board = new Leaderboard();
			board.entries = new List<Leaderboard.Entry>(10);
			bool playerAlreadyPresent = false;
			
			foreach(LeaderboardDataResponse._LeaderboardData entry in response.Data)
			{
				// The Facebook ID may be null, which never equals the player's own ID.
				string fbId = entry.ExternalIds.GetString("FB");
				
				playerAlreadyPresent = playerAlreadyPresent || FacebookUserID().Equals(fbId);
				
				board.entries.Add(new Leaderboard.Entry()
					{
						playerName = entry.UserName.Split(new char[]{' '})[0],
						facebookId = fbId,
						rank = entry.Rank,
						value = entry.GetNumberValue("score")
					}
				);
				
				// Stops at nine so the inserted player still fits in ten.
				if(board.entries.Count == 9)
					break;
			}
			
			if(!playerAlreadyPresent)
			{
				int deviceLvlScore = PlayerData.GetLevelScoreFromDevice(levelIndex);
				
				bool inserted = false;
				
				for(int i = 0; i < board.entries.Count; i++)
				{
					// Entries without a numeric score are passed over.
					if(board.entries[i].value.HasValue && board.entries[i].value.Value < deviceLvlScore)
					{
						board.entries.Insert(i, new Leaderboard.Entry()
						{ playerName = PlayerData.PlayerName(), facebookId = FacebookUserID(), rank = (i + 1), value = deviceLvlScore });
						
						for(int j = (i + 1); j < board.entries.Count; j++)
						{
							if(board.entries[j].rank.HasValue)
								board.entries[j].rank = board.entries[j].rank.Value + 1;
						}
						
						inserted = true;
						break;
					}
				}
				
				if(!inserted)
				{
					// No lower score was found, so the player is appended after the last entry.
					board.entries.Add(new Leaderboard.Entry{ playerName = PlayerData.PlayerName(), facebookId = FacebookUserID(), rank = (board.entries.Count + 1), value = deviceLvlScore});
				}
			}
			return board;
		}
		else
		{
			return null;
		}
	}
	/// <summary>
	/// Without Facebook there is no social leaderboard, so the callback gets null at once. The
	/// leaderboard short code is "levelScore.level." followed by the level index.
	/// </summary>
	public static void GetLevelLeaderboard(int levelIndex, Action<Leaderboard> callback)
	{
		if(!IsConnectedToFacebook())
		{
			callback(null);
			return;
		}
		
		string lvlLeaderboardKey = "levelScore.level." + levelIndex;

		new GameSparks.Api.Requests.LeaderboardDataRequest()
			.SetDontErrorOnNotSocial(true)
			.SetSocial(true)
			.SetEntryCount(10)
			.SetLeaderboardShortCode(lvlLeaderboardKey)
			.Send((r) =>
			{
				callback(PlayerData.ConstructLevelLeaderboard(r, levelIndex));
			});
	}
	/// <summary>
	/// Used when there is no friend leaderboard: a single entry at rank 1 with the score from
	/// GetTotalScore, which may be cloud or local.
	/// </summary>
	public static void SumLeaderboardWithJustPlayer(Action<Leaderboard> callback)
	{
		PlayerData.GetTotalScore((score) =>
			{
				Leaderboard board = new Leaderboard();
				board.entries = new List<Leaderboard.Entry>(1);
				board.entries.Add(new Leaderboard.Entry{ playerName = PlayerData.PlayerName(), facebookId = FacebookUserID(), rank = 1, value = score });
							
				callback(board);
			}
		);
	}
	/// <summary>
	/// Falls back to a player-only board when not connected or when the request fails. Unlike the
	/// level board it does not stop at nine, so ten server entries plus the player give eleven.
	/// </summary>
	public static void GetSumLeaderboard(Action<Leaderboard> callback)
	{
		if(!IsConnectedToFacebook())
		{
			SumLeaderboardWithJustPlayer(callback);
			return;
		}
		
		new GameSparks.Api.Requests.LeaderboardDataRequest()
			.SetLeaderboardShortCode("worldScore") //TOTAL SCORE
			.SetDontErrorOnNotSocial(true)
			.SetSocial(true)
			.SetEntryCount(10)
			.Send((response) =>
				{
					if(!response.HasErrors)
					{
						Leaderboard board = new Leaderboard();
						board.entries = new List<Leaderboard.Entry>(10);
						
						bool playerAlreadyPresent = false;
		
						foreach(LeaderboardDataResponse._LeaderboardData data in response.Data)
						{
							string fbId = data.ExternalIds.GetString("FB");
							// Entries with no Facebook ID are not compared, since an empty ID
							// would match FacebookUserID when disconnected.
							if(fbId != null && fbId.Length > 0)
								playerAlreadyPresent = playerAlreadyPresent || fbId.Equals(PlayerData.FacebookUserID());
							board.entries.Add(new Leaderboard.Entry
								{
									playerName = data.UserName.Split(new char[]{' '})[0],
									facebookId = fbId,
									rank = data.Rank,
									value = data.GetNumberValue("score")
								}
							);
						}
						
						if(!playerAlreadyPresent)
						{
							// The player is appended last with rank Count + 1, using the device total
							// score.
							board.entries.Add(new Leaderboard.Entry{ playerName = PlayerData.PlayerName(), facebookId = PlayerData.FacebookUserID(), rank = (board.entries.Count + 1), value = PlayerData.GetInt("totalScore") });
						}
						
						callback(board);
					}
					else
					{
						SumLeaderboardWithJustPlayer(callback);
					}
				}
			);
	}
	
	/// <summary>
	/// Gets the friends around the player on "levelProgress". Entries without a Facebook ID are
	/// dropped. When the request fails the callback is not invoked.
	/// </summary>
	public static void GetProgressLeaderboard(Action<Leaderboard> callback)
	{
		if(!IsConnectedToFacebook())
		{
			callback(null);
			return;
		}
		
		new GameSparks.Api.Requests.AroundMeLeaderboardRequest()
			.SetLeaderboardShortCode("levelProgress")
			.SetDontErrorOnNotSocial(true)
			.SetSocial(true)
			.SetEntryCount(10)
			.Send((response) =>
				{
					if(!response.HasErrors)
					{
						Leaderboard board = new Leaderboard();
						board.entries = new List<Leaderboard.Entry>(10);
						
						foreach(AroundMeLeaderboardResponse._LeaderboardData data in response.Data)
						{
							string fbId = data.ExternalIds.GetString("FB");
							if(fbId == null)
								continue;
							
							// Checks the player's own cloud progress against the device. Example:
							// cloud level 4 and last unlocked 7 re-posts level 6 as completed, so
							// the cloud catches up.
							if(fbId.Equals(PlayerData.FacebookUserID()))
							{
								//NOTE: this is for checking if the player controlled anyways to the next level with level completed
								//		but no score posted to leaderboard
								int level = (int) data.GetNumberValue("level").Value;
								int lastLvlUnlk = PlayerData.GetLastLevelUnlocked();
								if(lastLvlUnlk > level + 1)
								{
									PlayerData.PostLevelCompleted(lastLvlUnlk - 1);
								}
							}
							
							board.entries.Add(new Leaderboard.Entry
								{
									playerName = data.UserName.Split(new char[]{' '})[0],
									facebookId = fbId,
									rank = data.Rank,
									value = data.GetNumberValue("level")
								}
							);
						}
						
						callback(board);
					}
				}
			);
	}

	
	//LAST COMPLETED
	public static void PostLevelCompleted(int levelIndex, Action onSuccess = null, Action onFailure = null)
	{
		int lastLvlUnlk = GetLastLevelUnlocked();
		if(levelIndex + 1 > lastLvlUnlk)
		{
			lastLvlUnlk = levelIndex + 1;
			
			SetLastLevelUnlocked(lastLvlUnlk);
			
			CheckWorldAchievementsForLevelIndex(lastLvlUnlk);
		}

		if(!IsLoggedIn())
			return;
		
      	new GameSparks.Api.Requests.LogEventRequest_completeLevel()
      		.Set_level(levelIndex)
      		.Send((response) =>
      		{
      				if(response.HasErrors)
      				{
      					if(onFailure != null)
      						onFailure();
      				}
      				else if(onSuccess != null)
      					onSuccess();
      		});
	}
	/// <summary>
	/// Only reports to GameSparks; nothing is saved locally.
	/// </summary>
	public static void PostLevelFailed(int levelIndex, Action onSuccess = null, Action onFailure = null)
	{
		if(!IsLoggedIn())
			return;
		
      	new GameSparks.Api.Requests.LogEventRequest_failLevel()
      		.Set_level(levelIndex)
      		.Send((response) =>
      		{
      				if(response.HasErrors)
      				{
      					if(onFailure != null)
      						onFailure();
      				}
      				else if(onSuccess != null)
      					onSuccess();
      		});
	}
	/// <summary>
	/// True when this level is completed for the first time and the next level lies in another
	/// world. It reads lastLevelUnlocked, so call it before PostLevelCompleted raises that value.
	/// </summary>
	public static bool IsNewWorldCompleted(int withLevelIndex)
	{
		int firstWorldIndex = ApplicationManager.instance.GetWorldIndex(withLevelIndex);
		int secondWorldIndex = ApplicationManager.instance.GetWorldIndex(withLevelIndex + 1);
		
		bool firstTimeCompletingLevel = 
			GetLastLevelUnlocked() < withLevelIndex + 1; 
			
		return firstTimeCompletingLevel && (firstWorldIndex != secondWorldIndex);
	}

	/// <summary>
	/// Skin purchases not yet recorded on GameSparks, as a JSON object whose "array" holds {gems,
	/// skin} items; DoAfterLoginSync sends and clears it.
	/// </summary>
	public static string GetCachedBoughtSkinsJSON()
	{
		return PlayerData.GetString("cachedBoughtSkins");
	}
	public static void SetCachedBoughtSkinsJSON(string json)
	{
		PlayerData.SetString("cachedBoughtSkins", json);
	}

	/// <summary>
	/// Compares against the last levelUpData index.
	/// </summary>
	public static bool IsMaxLevel()
	{
		return GetBallLevelIndex() >= instance.levelUpData.Length - 1;
	}

	public static int GetBallLevelIndex()
	{
		return instance._currentBallLevel;
	}

	/// <summary>
	/// Coins between the current and the next threshold. Example: thresholds 0, 100, 250 at level 1
	/// give 150; level 0 gives the whole next threshold; the top level gives 0.
	/// </summary>
	public static int GetCoinsToNextLevel()
	{
		int lvl = GetBallLevelIndex();

		if(lvl == 0)
		{
			return instance.levelUpData[lvl + 1].coinAmount;
		}
		else if(lvl + 1 < instance.levelUpData.Length)
		{
			return instance.levelUpData[lvl + 1].coinAmount - instance.levelUpData[lvl].coinAmount;
		}
		
		return 0;
	}
	/// <summary>
	/// Coins gathered past the current level's threshold.
	/// </summary>
	public static int GetCoinsCollectedToNextLevel()
	{
		return GetCoinCount() - instance.levelUpData[GetBallLevelIndex()].coinAmount;
	}
	/// <summary>
	/// Whether adding coinCount reaches the next threshold; always false at the top level.
	/// </summary>
	public static bool WillLevelUpWithCoinCount(int coinCount)
	{
		int lvl = GetBallLevelIndex();

		if(lvl + 1 < instance.levelUpData.Length)
		{
			return instance.levelUpData[lvl + 1].coinAmount <= GetCoinCount() + coinCount;
		}
		
		return false;
	}

	/// <summary>
	/// Out-of-range levels are clamped to the first or last entry.
	/// </summary>
	public static LevelUpData GetLevelUpData(int level)
	{
		return instance.levelUpData[Mathf.Clamp(level, 0, instance.levelUpData.Length - 1)];
	}
	
	/// <summary>
	/// Field-by-field lhs minus rhs after clamping both levels; minReleaseForce is not subtracted
	/// and keeps its field default.
	/// </summary>
	public static LevelUpData GetLevelUpDataDifference(int lhs, int rhs)
	{
		lhs = Mathf.Clamp(lhs, 0, instance.levelUpData.Length - 1);
		rhs = Mathf.Clamp(rhs, 0, instance.levelUpData.Length - 1);
		
		if(lhs == rhs)
		{
			// Equal levels give all-zero fields; coinMagnetismRange and minReleaseForce are zero
			// by default.
			return new LevelUpData{ coinAmount = 0, shakeAmount = 0, maxReleaseForce = 0 };
		}
		else
		{
			LevelUpData diffData = new LevelUpData();
			LevelUpData lhsData = instance.levelUpData[lhs];
			LevelUpData rhsData = instance.levelUpData[rhs];
			diffData.coinAmount = lhsData.coinAmount - rhsData.coinAmount;
			diffData.coinMagnetismRange = lhsData.coinMagnetismRange - rhsData.coinMagnetismRange;
			diffData.maxReleaseForce = lhsData.maxReleaseForce - rhsData.maxReleaseForce;
			diffData.shakeAmount = lhsData.shakeAmount - rhsData.shakeAmount;
			
			return diffData;
		}
	}
	public static LevelUpData GetCurrentLevelUpData()
	{
		return instance.levelUpData[GetBallLevelIndex()];
	}
	public static BallSkinData GetBallSkinData(int skinIndex)
	{
		return instance.ballSkinData[Mathf.Clamp(skinIndex, 0, instance.ballSkinData.Length - 1)];
	}
	/// <summary>
	/// Not clamped, unlike GetBallSkinData, so a saved index beyond ballSkinData would throw here.
	/// </summary>
	public static BallSkinData GetCurrentBallSkin()
	{
		return instance.ballSkinData[GetSelectedBallSkinIndex()];
	}
	public static int GetSelectedBallSkinIndex()
	{
		return instance._selectedBallSkinIndex;
	}
	/// <summary>
	/// Saved and cached together so Refresh reloads the same value.
	/// </summary>
	public static void SetSelectedBallSkinIndex(int skinIndex)
	{
		PlayerData.SetInt("selectedBallSkinIndex", skinIndex);
		instance._selectedBallSkinIndex = skinIndex;
	}
	/// <summary>
	/// Example: 5 gems per level, ball level 2, skin 5 costs 15; skins at or below the ball level
	/// cost 0.
	/// </summary>
	public static int GetSkinPrice(int skinIndex)
	{
		return Mathf.Max(0, (skinIndex - GetBallLevelIndex()) * instance.skinPricePerLevel);
	}
	/// <summary>
	/// Refuses skins already unlocked or too expensive, otherwise takes the gems and unlocks the
	/// skin locally before telling GameSparks. When logged out or when the event fails, the
	/// purchase is cached so DoAfterLoginSync can send it later.
	/// </summary>
	public static bool TryToBuySkinWithGems(int skinIndex)
	{
		int price = GetSkinPrice(skinIndex);

		bool canBuy = price <= GetGemCount();

		if(IsSkinUnlocked(skinIndex) || !canBuy)
			return false;

		PlayerData.StoreAssets.GEM_CURRENCY.Take(price);

		PlayerData.UnlockSkin(skinIndex);

		if(IsLoggedIn())
		{
			new GameSparks.Api.Requests.LogEventRequest_skinBought()
				.Set_gems(price)
				.Set_skin(skinIndex)
				.Send((r)=>
				{
					if(r.HasErrors)
					{
						CachedNewBallSkinBought(skinIndex, price);
					}
				});
		}
		else
		{
			CachedNewBallSkinBought(skinIndex, price);
		}

		return true;
	}
	/// <summary>
	/// Adds one {gems, skin} item to the cached "array", or starts the object when there is no
	/// cache yet.
	/// </summary>
	public static void CachedNewBallSkinBought(int skinIndex, int price)
	{
		JSONObject boughtSkin = new JSONObject();
		boughtSkin.AddField("gems", price);
		boughtSkin.AddField("skin", skinIndex);

		string cachedData = PlayerData.GetCachedBoughtSkinsJSON();
		if(cachedData != null && cachedData.Length > 0)
		{
			JSONObject cacheData = JSONObject.Create(cachedData);
			JSONObject arr = cacheData.GetField("array");
			arr.list.Add(boughtSkin);

			PlayerData.SetCachedBoughtSkinsJSON(cacheData.ToString());
		}
		else
		{
			JSONObject[] skinArr = {boughtSkin};
			
			JSONObject arr = new JSONObject(skinArr);

			JSONObject cacheData = new JSONObject();
			cacheData.AddField("array", arr);
			
			PlayerData.SetCachedBoughtSkinsJSON(cacheData.ToString());
		}
	}
	public static bool IsSkinUnlocked(int skinIndex)
	{
		// Skins up to the current ball level count as unlocked without a purchase flag.
		return instance._currentBallLevel >= skinIndex || 
			   PlayerData.GetInt("ball" + skinIndex + "Unlocked") == 1;
	}
	public static void UnlockSkin(int skinIndex)
	{
		PlayerData.SetInt("ball" + skinIndex + "Unlocked", 1);
	}






	/// <summary>
	/// GetLifeCount reports the cap while Infinite Lives is owned, so this is then always true.
	/// </summary>
	public static bool HasMaxLives()
	{
		return GetLifeCount() >= MAX_LIFE_COUNT;
	}

	/// <summary>
	/// Zero at full lives; overdue times give a negative span, which Update treats as time to add a
	/// life.
	/// </summary>
	public static TimeSpan TimeToNextRegen()
	{
		if(PlayerData.HasMaxLives())
			return new TimeSpan(0, 0, 0);
			
		return instance._nextRegenTime - DateTime.Now;
	}

	/// <summary>
	/// The field and the stored copy are kept in step, so Refresh reads back the same time.
	/// </summary>
	public static void SetNextRegenTime(DateTime time)
	{
		instance._nextRegenTime = time;
		PlayerData.SetString("nextRegenTime", instance._nextRegenTime.ToString());
	}
	public static DateTime GetNextRegenTime()
	{
		return DateTime.Parse(PlayerData.GetString("nextRegenTime"));
	}

	/// <summary>
	/// Gives one gem and makes the next one available 24 hours from now. The first pickup also
	/// shows the notification prompt when no choice has been made yet.
	/// </summary>
	public static void PickUpDailyDiamond()
	{
		StoreAssets.GEM_CURRENCY.Give(1);
		
		//NEXT DAY COUNT UP
		SetString("nextDailyDiamondTime", (DateTime.Now + new TimeSpan(1, 0, 0, 0)).ToString());
		
		if(!PlayerData.HasChosenNotificationPreferences())
		{
			MenuManager.instance.notificationMenu.Show();
		}
		else if(PlayerData.WantedToReceiveNotifications())
		{
		}
	}
	/// <summary>
	/// An empty value counts as available now.
	/// </summary>
	public static DateTime GetNextDailyDiamondTime()
	{
		string time = PlayerData.GetString("nextDailyDiamondTime");
		
		if(time.Length > 0)
			return DateTime.Parse(time);
		return DateTime.Now;
	}
	/// <summary>
	/// Collected means the next allowed time is still in the future.
	/// </summary>
	public static bool DailyDiamondCollected()
	{
		return DateTime.Now < PlayerData.GetNextDailyDiamondTime();
	}

	public static int GetLastLevelUnlocked()
	{
		return PlayerData.GetInt("lastLevelUnlocked");
	}
	public static void SetLastLevelUnlocked(int level)
	{
		PlayerData.SetInt("lastLevelUnlocked", level);
	}
	
	public static int GetLastLevelPlayed()
	{
		return PlayerData.GetInt("lastLevelPlayed");
	}
	public static void SetLastLevelPlayed(int level)
	{
		PlayerData.SetInt("lastLevelPlayed", level);
	}

	/// <summary>
	/// Logged out, the amount is only cached. Logged in, the amount plus all cached gems is sent in
	/// one event. Example: 3 cached and count 2 sends 5; on error only the 2 are added, making the
	/// cache 5.
	/// </summary>
	public static void SyncGems(int count = 1)
	{
		if(!PlayerData.IsLoggedIn())
		{
			PlayerData.AddCachedGems(count);
			instance.Refresh();
			MenuManager.instance.socialHUD.Refresh();
			return;
		}
		
		
		new GameSparks.Api.Requests.LogEventRequest_gemsCollected()
			.Set_gems(count + instance._cachedGems)
			.Send((r) =>
			{
				if(r.HasErrors)
				{
					//ERROR
					//gems didn't sync
					PlayerData.AddCachedGems(count);
				}
				else
				{
					// The cached gems went with this sync, so on success the server's total
					// replaces the local gem balance and the cache is cleared.
					PlayerData.SetLocalGemCount((int)r.ScriptData.GetDouble("gems").Value);
					PlayerData.SetCachedGems(0);
				}
				
				instance.Refresh();
				MenuManager.instance.socialHUD.Refresh();
			});
	}
	/// <summary>
	/// False is Soomla's notify flag, so no balance-changed event fires and this does not loop back
	/// into SyncGems through OnCurrencyBalanceChanged.
	/// </summary>
	public static void SetLocalGemCount(int count)
	{
		PlayerData.StoreAssets.GEM_CURRENCY.ResetBalance(count, false);
	}
	public static void AddCachedGems(int count)
	{
		instance._cachedGems += count;
		SetInt("cachedGems", instance._cachedGems);
	}
	public static void SetCachedGems(int count)
	{
		instance._cachedGems = count;
		SetInt("cachedGems", instance._cachedGems);
	}
	
	//
	public static void GetTotalScore(Action<long> onSuccess)
	{
		if(IsLoggedIn())
		{
			string worldScoreLeaderboardShortCode = "worldScore";
			List<string> leaderboards = new List<string>(1);
			leaderboards.Add(worldScoreLeaderboardShortCode);
			new GameSparks.Api.Requests.GetLeaderboardEntriesRequest()
				.SetLeaderboards(leaderboards)
				.Send((response) =>
				{
					if(!response.HasErrors)
					{
						//LEADERBOARD RETRIEVED
						GSData scoreLead = (GSData) response.JSONData[worldScoreLeaderboardShortCode];
						if(scoreLead.GetDouble("score").HasValue)
							onSuccess((long) scoreLead.GetDouble("score").Value);
						else
							onSuccess(PlayerData.GetInt("totalScore"));
					}
					else
					{
						//BACK UP
						onSuccess(PlayerData.GetInt("totalScore"));
					}
				}
			);
		}
		else
		{
			onSuccess(GetInt("totalScore"));
		}
	}
	
	//
	public static void CollectGemFromLevel(int levelIndex)
	{
		// Marked collected on the device first; the event goes out even when logged out, and a
		// failed reply caches the gem for the next sync.
		PlayerData.SetInt("gem" + levelIndex + "Collected", 1);
		
		new GameSparks.Api.Requests.LogEventRequest_gemCollectedFromLevel()
			.Set_level(levelIndex)
			.Send((response) =>
				{
					if(response.HasErrors)
						PlayerData.AddCachedGems(1);
				});
	}
	public static bool IsGemCollectedInLevel(int levelIndex)
	{
		return PlayerData.GetInt("gem" + levelIndex + "Collected") == 1;
	}
	
	/// <summary>
	/// Gives the coins locally first, then syncs them like SyncGems: count plus cached coins go
	/// out, a reply with a total replaces the local balance and clears the cache, and any other
	/// outcome caches count.
	/// </summary>
	public static void AddCoins(int count)
	{
		PlayerData.StoreAssets.COIN_CURRENCY.Give(count);
		
		if(!IsLoggedIn())
		{
				PlayerData.AddCachedCoins(count);
		}
		else
		{
			new GameSparks.Api.Requests.LogEventRequest_coinsCollected()
				.Set_coins(count + instance._cachedCoins)
				.Send((r) =>
					{
						if(r.HasErrors)
						{
							//ERROR
							//coins didn't sync
							PlayerData.AddCachedCoins(count);
						}
						else
						{
							if(r.ScriptData != null && r.ScriptData.GetDouble("coins").HasValue)
							{
								PlayerData.SetLocalCoinCount((int) r.ScriptData.GetDouble("coins").Value);
								PlayerData.SetCachedCoins(0);
							}
							else
							{
								PlayerData.AddCachedCoins(count);
							}
						}
					});
		}
			
		int level = GetBallLevelIndex();
		
		if(level >= instance.levelUpData.Length - 1)
			return;
		
		if(GetCoinCount() >= instance.levelUpData[level + 1].coinAmount)
		{
			level++;
		}
	}



	/// <summary>
	/// Packs the six attribution fields into one GSData and logs it as a durable event whether or
	/// not the player is logged in.
	/// </summary>
	public static void SendAttributionData(string trackerToken, string trackerName, string network, string campaign, string adgroup, string creative)
	{
		var attributionDataDict = new Dictionary<string,object>();
		attributionDataDict["trackerToken"] = trackerToken;
		attributionDataDict["trackerName"] = trackerName;
		attributionDataDict["network"] = network;
		attributionDataDict["campaign"] = campaign;
		attributionDataDict["adgroup"] = adgroup;
		attributionDataDict["creative"] = creative;


		GSData attributionData = new GSData(attributionDataDict);

		new GameSparks.Api.Requests.LogEventRequest_addAttributionData()
			.Set_attributionData(attributionData)
			.SetDurable(true)
			.Send((r) => {});
	}
	

	
	public static void SetLocalCoinCount(int count)
	{
		// Unlike the gem and life setters this passes no notify flag, so Soomla's default applies.
		PlayerData.StoreAssets.COIN_CURRENCY.ResetBalance(count);
	}
	public static void AddCachedCoins(int count)
	{
		instance._cachedCoins += count;
		PlayerData.SetInt("cachedCoins", instance._cachedCoins);
	}
	public static void SetCachedCoins(int count)
	{
		instance._cachedCoins = count;
		PlayerData.SetInt("cachedCoins", instance._cachedCoins);
	}
	
	/// <summary>
	/// Checks the cap only before giving, so one call can push the balance past MAX_LIFE_COUNT.
	/// </summary>
	public static void AddLives(int count = 1)
	{
		if(!HasMaxLives())
		{
			StoreAssets.LIFE_CURRENCY.Give(count);
		}
	}
	public static void SetLifeCount(int count)
	{
		// Set without a balance event; used when restoring lives from the cloud.
		PlayerData.StoreAssets.LIFE_CURRENCY.ResetBalance(count, false);
	}
	
	//
	public static void ResetLives()
	{
		PlayerData.StoreAssets.LIFE_CURRENCY.ResetBalance(PlayerData.MAX_LIFE_COUNT);
	}
	/// <summary>
	/// Spends one life unless Infinite Lives is owned or the player is still in the early levels.
	/// The regen timer starts only when leaving full lives, and must be set before Take while
	/// HasMaxLives is still true. The remaining lives and regen time are logged durably, under the
	/// same names that DoAfterLoginSync reads back.
	/// </summary>
	public static void DecreaseLife()
	{
		if(PlayerData.HasInfiniteLives())
			return;

		//LAST LEVEL IS 2 PLACE
		if(PlayerData.GetLastLevelUnlocked() < 2 &&
		   ApplicationManager.instance.currentLevelIndex != 2)
		{
			return;
		}
		
		if(HasMaxLives())
		{
			PlayerData.SetNextRegenTime(DateTime.Now + new TimeSpan(0, 10, 0));
		}
			
		StoreAssets.LIFE_CURRENCY.Take(1);
				
		if(PlayerData.GetLifeCount() == 0 &&
		   PlayerData.WantedToReceiveNotifications())
		{
		}
		
		new GameSparks.Api.Requests.LogEventRequest_lifeSpent()
			.SetDurable(true)
			.Set_livesOnLastLifeSpent(PlayerData.GetLifeCount())
			.Set_nextRegenTime(instance._nextRegenTime.ToString())
			.Send((r) =>
				{
				});
	}
	
	/// <summary>
	/// Checks the Full Lives pack price but refills and takes the 5 gems directly instead of buying
	/// the pack through Soomla.
	/// </summary>
	public static bool TryBuyLifeWithGem()
	{
		if(StoreAssets.FULL_LIVES.CanAfford())
		{
			PlayerData.ResetLives();
			
			StoreAssets.GEM_CURRENCY.Take(5);
			
			return true;
		}
		else
		{
			return false;
		}
	}
	/// <summary>
	/// Checks the cached gem count, then takes the gems through Soomla.
	/// </summary>
	public static bool TryBuyMovesWithGems(int gems)
	{
		if(GetGemCount() >= gems)
		{
			StoreAssets.GEM_CURRENCY.Take(gems);
			
			return true;
		}
		else
		{
			return false;
		}
	}
	
	//
	//	GETTERS
	//
	public static string GetPlayerName(){ return instance._playerName; }
	public static int GetGemCount() { return instance._gemCount; }
	public static int GetCoinCount() { return instance._coinCount; }
	public static bool HasInfiniteLives(){ return instance._hasInfiniteLives; }
	public static bool HasAdsRemoved(){ return instance._hasAdsRemoved; }
	/// <summary>
	/// Runs once: later calls return at the first check. The flag is saved locally and sent to
	/// GameSparks only when logged in.
	/// </summary>
	public static void SetHasAdsRemoved()
	{
		if(HasAdsRemoved())
			return;

		PlayerData.SetInt("hasAdsRemoved", 1);
		instance._hasAdsRemoved = true;

		if(IsLoggedIn())
		{
			new GameSparks.Api.Requests.LogEventRequest_adsRemoved().SetDurable(true)
				.Send((_r) => {});
		}
	}
	
	//
	public static int GetLifeCount()
	{
		// Infinite Lives reports a full bar whatever the balance is.
		if(instance._hasInfiniteLives)
			return PlayerData.MAX_LIFE_COUNT;
		
		// Pulls an overfull balance back to the cap, but this call still returns the cached value
		// read before the reset.
		if(instance._lifeCount > PlayerData.MAX_LIFE_COUNT)
		{
			StoreAssets.LIFE_CURRENCY.ResetBalance(PlayerData.MAX_LIFE_COUNT);
		}
		
		return instance._lifeCount;
	}
	
	//
	//	REGULAR UNITY FUNCTIONS
	//
	void Awake()
	{
		// Static accessors go through instance, so nothing may use them before this runs.
		instance = this;
	}
	void Start()
	{
		_currencyPacks = new VirtualCurrencyPack[(int)CurrencyPack.TICK_COUNT];
		_currencyPacks[(int)CurrencyPack.TINY] = StoreAssets.TINY_PACK;
		_currencyPacks[(int)CurrencyPack.RAD] = StoreAssets.RAD_PACK;
		_currencyPacks[(int)CurrencyPack.MEGA] = StoreAssets.MEGA_PACK;
		_currencyPacks[(int)CurrencyPack.BRALAREL] = StoreAssets.BRALAREL_PACK;
		
		_texDictionary = new Dictionary<string, Texture2D>();
		
		// Started before the store is initialized, but it waits for GS.Available before doing
		// anything.
		StartCoroutine(ConnectionRoutine());
		
		Soomla.Store.SoomlaStore.Initialize(new StoreAssets());

		StoreEvents.OnCurrencyBalanceChanged += OnCurrencyBalanceChanged;
		StoreEvents.OnGoodBalanceChanged += OnGoodBalanceChanged;
		StoreEvents.OnMarketPurchaseStarted += OnMarketPurchaseStarted;
		StoreEvents.OnMarketPurchase += OnMarketPurchase;
		StoreEvents.OnMarketPurchaseCancelled += OnMarketPurchaseCancelled;
		StoreEvents.OnItemPurchaseStarted += OnItemPurchaseStarted;
		StoreEvents.OnItemPurchased += OnItemPurchased;
		StoreEvents.OnUnexpectedStoreError += OnUnexpectedStoreError;
		StoreEvents.OnMarketItemsRefreshFailed += OnMarketItemsRefreshFailed;
		StoreEvents.OnMarketItemsRefreshFinished += OnMarketItemsRefreshFinished;
		
		//NOTE: if first time open, this applies the proper balance to the stuff
		if(ApplicationManager.FirstTimeInApplication())
		{
			SetNextRegenTime(DateTime.Now);
		
			StoreAssets.LIFE_CURRENCY.ResetBalance(MAX_LIFE_COUNT);
			StoreAssets.GEM_CURRENCY.Give(5);
			
			PlayerData.SetString("nextDailyDiamondTime", DateTime.Now.ToString());
			
			TutorialSystem.ToggleTutorials(true);
		}
		
		_storeInitialized = true;
		
		// Fills the cached counts, flags and ball level from the store now that balances exist.
		Refresh();
	}
	
	/// <summary>
	/// Waits a frame at a time until GameSparks is available, then picks a login. Device login runs
	/// unless the player chose both Facebook and Google Play, so it can run next to the platform
	/// login above.
	/// </summary>
	IEnumerator ConnectionRoutine()
	{
  		while(!GS.Available)
  			yield return new WaitForEndOfFrame();
  			
  		if((ApplicationManager.FirstTimeInApplication() || ChoseToConnectPlatformSocial()) && !ChoseToConnectFacebook())
		{
			ConnectToPlatformSocial();
		}
		else if(!ApplicationManager.FirstTimeInApplication() && ChoseToConnectFacebook())
		{
			ConnectToFacebook();

			if(ChoseToConnectPlatformSocial())
			{
				// The Google Play connection then waits until the Facebook login raises
				// AfterFacebookLogin.
				AddToAfterFacebookLogin(ConnectToPlatformSocial);
			}
		}
  		
		if(!ChoseToConnectFacebook() || !ChoseToConnectPlatformSocial())
		{
			ConnectWithoutFacebook();
			DoLoginWithDeviceID();
		}
  	}
  	
	/// <summary>
	/// Native functions linked into the iOS build that provide Game Center identity data.
	/// </summary>
	[DllImport("__Internal")]
	private static extern void authenticateWithGameCenter();
	[DllImport("__Internal")]
	private static extern string getPublicKeyUrl();
	[DllImport("__Internal")]
	private static extern string getSalt();
	[DllImport("__Internal")]
	private static extern string getSignature();
	[DllImport("__Internal")]
	private static extern ulong getTimestamp();
  	
  	/// <summary>
  	/// Starts Game Center sign-in and polls once a second until a public key URL exists. It then
  	/// sends the signature data to GameSparks and falls back to device login on error.
  	/// </summary>
  	IEnumerator iOSSendGameCenterAuthentication()
	{
		authenticateWithGameCenter();
		while (getPublicKeyUrl() == null)
		{
			yield return new WaitForSeconds(1);
		}
  
		string publicKeyUrl = getPublicKeyUrl();
 		string salt = getSalt();
		string signature = getSignature();
		long timeStamp = (long)getTimestamp();
 		
		new GameSparks.Api.Requests.GameCenterConnectRequest()
			.SetDisplayName(Social.localUser.userName)
        	.SetExternalPlayerId(Social.localUser.id)
        	.SetSalt(salt)
        	.SetSignature(signature)
        	.SetPublicKeyUrl(publicKeyUrl)
        	.SetTimestamp(timeStamp)
        	.SetSyncDisplayName(false)
        	.SetSwitchIfPossible(true)
        	.SetDoNotLinkToCurrentPlayer(false)
			.SetDurable(true)
			.Send((r)=>
		{
			if(r.HasErrors)
			{
				DoLoginWithDeviceID();
			}
			else
			{
			 	_connectedToPlatformSocial = true;
				_loggedIn = true;
			}
		});
	}
	
	//
	//	SOOMLA STORE EVENTS
	//
	void OnCurrencyBalanceChanged(VirtualCurrency currency, int balance, int amountAdded)
	{
		Refresh();
		MenuManager.instance.socialHUD.Refresh();
		//SEND BACK TO GAME SPARKS
		if(currency.ItemId.Equals(StoreAssets.GEM_CURRENCY.ItemId))
		{
			//NOTE: if error the caching function will handle it
			PlayerData.SyncGems(amountAdded);
		}
	}
	void OnGoodBalanceChanged(VirtualGood good, int balance, int amountAdded)
	{
		Refresh();
		MenuManager.instance.socialHUD.Refresh();
	}
	void OnMarketPurchaseStarted(PurchasableVirtualItem item)
	{
	 	MenuManager.instance.loadingScreenTransparent.ShowInstantly();
	}
	/// <summary>
	/// Any completed market purchase marks ads as removed, whatever the item.
	/// </summary>
	void OnMarketPurchase(PurchasableVirtualItem item, string payload, Dictionary<string,string> extra)
	{
		SetHasAdsRemoved();
		SoomlaStore.StopIabServiceInBg();
		
		MenuManager.instance.loadingScreenTransparent.HideInstantly();
	}
	void OnMarketPurchaseCancelled(PurchasableVirtualItem item)
	{
		SoomlaStore.StopIabServiceInBg();
		MenuManager.instance.loadingScreenTransparent.HideInstantly();
	}
	void OnItemPurchaseStarted(PurchasableVirtualItem item)
	{
	}
	void OnItemPurchased(PurchasableVirtualItem item, string payload)
	{
		SoomlaStore.StopIabServiceInBg();
	}
	/// <summary>
	/// Retries the refresh ten seconds after each failure, with no limit on the number of retries.
	/// </summary>
	void OnMarketItemsRefreshFailed(string msg)
	{
		StartCoroutine(FetchMarketItems());
	}
	IEnumerator FetchMarketItems()
	{
		yield return new WaitForSeconds(10.0f);
		SoomlaStore.RefreshMarketItemsDetails();
   	}
	/// <summary>
	/// Stores each returned product in the slot of the pack with the same item ID; products
	/// matching no pack are ignored.
	/// </summary>
	void OnMarketItemsRefreshFinished(List<MarketItem> marketItems)
	{
		_marketItemsRefreshed = true;
		_marketItemsFromStore = new MarketItem[(int)CurrencyPack.TICK_COUNT];
		
		for(int i = 0; i < marketItems.Count; i++)
		{
			if(marketItems[i].ProductId.Equals(StoreAssets.TINY_PACK.ItemId))
			{
				_marketItemsFromStore[(int) CurrencyPack.TINY] = marketItems[i];
			}
			else if(marketItems[i].ProductId.Equals(StoreAssets.RAD_PACK.ItemId))
			{
				_marketItemsFromStore[(int) CurrencyPack.RAD] = marketItems[i];
			}
			else if(marketItems[i].ProductId.Equals(StoreAssets.MEGA_PACK.ItemId))
			{
				_marketItemsFromStore[(int) CurrencyPack.MEGA] = marketItems[i];
			}
			else if(marketItems[i].ProductId.Equals(StoreAssets.BRALAREL_PACK.ItemId))
			{
				_marketItemsFromStore[(int) CurrencyPack.BRALAREL] = marketItems[i];
			}
		}
	}
	
	void OnUnexpectedStoreError(int errorCode)
	{
		MenuManager.instance.loadingScreenTransparent.HideInstantly();
		SoomlaStore.StopIabServiceInBg();
	}
	//
	//	HELPERS
	//
	void Refresh()
	{
		_lifeCount = StoreAssets.LIFE_CURRENCY.GetBalance();
        _coinCount = StoreAssets.COIN_CURRENCY.GetBalance();
       
        _cachedCoins = PlayerData.GetInt("cachedCoins");
        _cachedGems = PlayerData.GetInt("cachedGems");
		
		_gemCount = StoreAssets.GEM_CURRENCY.GetBalance();
		_selectedBallSkinIndex = PlayerData.GetInt("selectedBallSkinIndex");
		_hasInfiniteLives = StoreAssets.INFINITE_LIVES.GetBalance() != 0;
		_hasAdsRemoved = PlayerData.GetInt("hasAdsRemoved") == 1;
		
		string date = PlayerData.GetString("nextRegenTime");
		if(date != null && !date.Equals(string.Empty))
		{
			_nextRegenTime = DateTime.Parse(date);
		}
		else
		{
			_nextRegenTime = DateTime.Now;
			PlayerData.SetString("nextRegenTime", _nextRegenTime.ToString());
		}

		int currentLevelUpDataIndex = 0;
		int coinCount = GetCoinCount();

		for(; currentLevelUpDataIndex < instance.levelUpData.Length - 1; ++currentLevelUpDataIndex)
		{
			if(instance.levelUpData[currentLevelUpDataIndex + 1].coinAmount > coinCount)
			{
				break;
			}
		}

		_currentBallLevel = currentLevelUpDataIndex;
	}
	
	//
	//	LOGIN
	//
	void FacebookLogin()
	{
        FB.ActivateApp();
       
          	if (!FB.IsLoggedIn)
          	{
				FB.LogInWithReadPermissions(
					new List<string> {"public_profile", "email", "user_friends"}, GameSparksLogin
				);
			}
			else
			{
				DoLoginWithFacebook();
			}
	}
	
	/// <summary>
	/// Cancelled or failed Facebook logins still end in AfterLoginAttempt, so the game is marked
	/// ready.
	/// </summary>
	void GameSparksLogin(ILoginResult result)
	{
		if (FB.IsLoggedIn)
		{
			DoLoginWithFacebook();
		}
		else
		{
			AfterLoginAttempt();
		}
	}
	
	/// <summary>
	/// Connects the Facebook token to GameSparks without switching players and syncs the display
	/// name. Success saves the choice, shows the first word of the name, and runs DoAfterLoginSync,
	/// which raises AfterFacebookLogin at its end.
	/// </summary>
	void DoLoginWithFacebook()
	{
		new GameSparks.Api.Requests.
			FacebookConnectRequest()
				.SetSwitchIfPossible(false)
                	.SetSyncDisplayName(true)
                	.SetDoNotLinkToCurrentPlayer(false)
                	.SetAccessToken(AccessToken.CurrentAccessToken.TokenString)
				.Send((response)=>
				{
					if(response.HasErrors)
					{
						//ERROR
						AfterLoginAttempt();
						
							MenuManager.instance.loginFailedMenu.Show();
					}
					else
					{
						PlayerData.SetChoseToConnectFacebook(true);

						_loggedIn = true;
						_connectedToFacebook = true;
						_playerName = response.DisplayName.Split(new char[]{' '})[0];
						
						StartCoroutine(DoAfterLoginSync(AfterFacebookLogin));
					}
				});
	}
	
	/// <summary>
	/// Both outcomes go through AfterLoginAttempt; only success sets _loggedIn.
	/// </summary>
	void DoLoginWithDeviceID()
	{
		new GameSparks.Api.Requests.DeviceAuthenticationRequest()
			.Send((response) =>
			{
				if(response.HasErrors)
				{
					//ERROR
					AfterLoginAttempt();
				}
				else
				{
					_loggedIn = true;
					
					// On success this also goes through AfterLoginAttempt, which marks login done
					// and runs the cloud sync.
					AfterLoginAttempt();
				}
			});
	}
	
	/// <summary>
	/// Marks the game ready even after a failed login, so Update and social checks can proceed; the
	/// sync still runs and falls back to local values.
	/// </summary>
	void AfterLoginAttempt()
	{
		_loginCodeDone = true;
		_isInitialized = true;
		
		StartCoroutine(DoAfterLoginSync(null));
	}
	
	/// <summary>
	/// Sends three requests at once (account details with cached skins and flags, cached coins,
	/// cached gems) and waits a frame at a time until all have answered. It then raises the
	/// callbacks, applies the coin and gem totals, and refreshes. The callbacks run before the
	/// totals are applied.
	/// </summary>
	IEnumerator DoAfterLoginSync(Action afterLogin)
	{
		bool detailsDone = false;

		string boughtSkinsJSON = GetCachedBoughtSkinsJSON();
	    GameSparks.Api.Requests.AccountDetailsRequest detailsRequest = new GameSparks.Api.Requests.AccountDetailsRequest();
		// Script data is built as JSON text, e.g.
		// {"skinsBought":{"array":[...]},"hasInfiniteLives": false,"hasAdsRemoved": true}.
		string reqDataJSON = "\"hasInfiniteLives\": " + (HasInfiniteLives() ? "true" : "false") + 
			",\"hasAdsRemoved\": " + (HasAdsRemoved() ? "true" : "false");
		if(boughtSkinsJSON != null && boughtSkinsJSON.Length > 0)
		{
			reqDataJSON = "\"skinsBought\":" + boughtSkinsJSON + "," + reqDataJSON;
		}
		GSRequestData reqData = new GSRequestData("{" + reqDataJSON + "}");
		
		detailsRequest.SetScriptData(reqData);
		detailsRequest.Send((r) => 
		{
			if(!r.HasErrors)
			{
				double? cloudLastLevelUnlocked = r.ScriptData.GetDouble("lastLevelUnlocked");
				if(cloudLastLevelUnlocked.HasValue)
				{
					PlayerData.SetLastLevelUnlocked((int) cloudLastLevelUnlocked.Value);
					
					IsNewWorldCompleted(GetLastLevelUnlocked());
				}
				
				GSData boughtSkins = r.ScriptData.GetGSData("skinsBought");
				if(boughtSkins != null)
				{
					List<int> skins = boughtSkins.GetIntList("array");
					if(skins != null)
					{
						foreach(int skin in skins)
						{
							UnlockSkin(skin);
						}
					}
				}

				// The skin cache is cleared whether or not skinsBought came back.
				SetCachedBoughtSkinsJSON(string.Empty);
				
				string nextRegenTime = r.ScriptData.GetString("nextRegenTime");
				DateTime nextRegenDT = new DateTime();
				// Lives are restored only when the cloud regen time parses, so both come from the
				// same life spent.
				if(nextRegenTime != null && DateTime.TryParse(nextRegenTime, out nextRegenDT))
				{
					double? livesOnLastLifeSpent = r.ScriptData.GetDouble("livesOnLastLifeSpent");
					if(livesOnLastLifeSpent.HasValue)
						SetLifeCount((int) livesOnLastLifeSpent.Value);
						
					SetNextRegenTime(nextRegenDT);
				}
				
				bool? hasInfiniteLives = r.ScriptData.GetBoolean("hasInfiniteLives");
				if(hasInfiniteLives.HasValue && hasInfiniteLives.Value)
				{
					StoreAssets.INFINITE_LIVES.ResetBalance(1, false);
				}
				
				bool? hasAdsRemoved = r.ScriptData.GetBoolean("hasAdsRemoved");
				if(hasAdsRemoved.HasValue && hasAdsRemoved.Value)
				{
					PlayerData.SetInt("hasAdsRemoved", 1); //cached value if syncing level to gs
				}
			}
			
			detailsDone = true;
		});

		int coins = 0;
		bool coinsDone = false;
		
		new GameSparks.Api.Requests.LogEventRequest_coinsCollected()
				.Set_coins(_cachedCoins)
				.Send((r) =>
					{
						if(!r.HasErrors && r.ScriptData != null)
						{
							// On error or no script data, the current local balance is kept so the
							// reset below changes nothing.
							coins = (int) r.ScriptData.GetDouble("coins").Value;
							PlayerData.SetCachedCoins(0);
						}
						else
						{
							//ERROR
							coins = GetCoinCount();
						}
						
						coinsDone = true;
					});
		
		int gems = 0;
		bool gemsDone = false;
		
		new GameSparks.Api.Requests.LogEventRequest_gemsCollected()
				.Set_gems(_cachedGems)
				.Send((r) =>
					{
						if(!r.HasErrors && r.ScriptData != null)
						{
							gems = (int) r.ScriptData.GetDouble("gems").Value;
							PlayerData.SetCachedGems(0);
						}
						else
						{
							gems = GetGemCount();
						}
						
						gemsDone = true;
					});
					
		while(!detailsDone || !coinsDone || !gemsDone)
			yield return new WaitForEndOfFrame();
			
		if(afterLogin != null)
			afterLogin();
			
		if(AfterAllLogins != null)
			AfterAllLogins();
			
		// Coins reset with Soomla's default notify; gems pass false, so this does not trigger
		// SyncGems.
		PlayerData.SetLocalCoinCount(coins);
		PlayerData.SetLocalGemCount(gems);
		
		Refresh();
		MenuManager.instance.socialHUD.Refresh();
		
		_loginCodeDone = true;
		_isInitialized = true;
	}
	
	
	//
	//	WORLD COMPLETE CHECKS
	//
	static void CheckWorldAchievementsForLevelIndex(int index)
	{
		int worldIndex = ApplicationManager.instance.GetWorldIndex(index);
		switch(worldIndex)
		{
			case 4:
				CompleteAchievement(Achievement.WORLD4_COMPLETED);
				CompleteAchievement(Achievement.WORLD3_COMPLETED);
				CompleteAchievement(Achievement.WORLD2_COMPLETED);
				CompleteAchievement(Achievement.WORLD1_COMPLETED);
				break;
			case 3:
				CompleteAchievement(Achievement.WORLD3_COMPLETED);
				CompleteAchievement(Achievement.WORLD2_COMPLETED);
				CompleteAchievement(Achievement.WORLD1_COMPLETED);
				break;
			case 2:
				CompleteAchievement(Achievement.WORLD2_COMPLETED);
				CompleteAchievement(Achievement.WORLD1_COMPLETED);
				break;
			case 1:
				CompleteAchievement(Achievement.WORLD1_COMPLETED);
				break;
			default:
				break;
		}
	}
	
	//
	//	UPDATE
	//
	void Update()
	{
		if(!_isInitialized)
			return;

		if(PlayerData.HasInfiniteLives())
			return;
			
		if(!PlayerData.HasMaxLives())
		{
			if(PlayerData.TimeToNextRegen().Ticks <= 0)
			{
				PlayerData.AddLives();
				if(!PlayerData.HasMaxLives())
				{
					SetNextRegenTime(_nextRegenTime + new TimeSpan(0, 10, 0));
				}
			}
		}
	}
}
