// Stand-in for Google Play Games' PlayGamesPlatform: Unity's social platform backed by Play Games.
// With no Play Games account on this machine, authentication is refused unless a test has set
// TestUserId; then the local user signs in as that user, server auth codes are given and reported
// achievement progress is kept.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		/// <summary>Test hook: the Play Games account signed in on the device; null (the default)
		/// refuses authentication.</summary>
		public static string TestUserId;
		/// <summary>Test hook: that account's display name.</summary>
		public static string TestUserName;
		/// <summary>Progress reported per achievement id while signed in.</summary>
		public static readonly Dictionary<string, double> Achievements = new Dictionary<string, double>();

		static PlayGamesPlatform instance;

		readonly LocalUser user = new LocalUser();

		PlayGamesPlatform() { }

		/// <summary>Makes the platform; later calls are ignored once it exists.</summary>
		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			if(instance == null)
				instance = new PlayGamesPlatform();
		}

		/// <summary>Makes Play Games Unity's active social platform (Social.Active).</summary>
		public static PlayGamesPlatform Activate()
		{
			InitializeInstance(new PlayGamesClientConfiguration.Builder().Build());
			Social.Active = instance;
			return instance;
		}

		public ILocalUser localUser { get { return user; } }

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if(user.authenticated)
				Achievements[achievementID] = progress;
			callback(user.authenticated);
		}

		public void SignOut()
		{
			user.SignOut();
		}

		/// <summary>Gives a one-time code the game's server exchanges for the player's tokens.</summary>
		public void GetServerAuthCode(Action<CommonStatusCodes, string> callback)
		{
			if(user.authenticated)
				callback(CommonStatusCodes.Success, "serverAuthCode-" + user.id + "-" + Guid.NewGuid().ToString("N"));
			else
				callback(CommonStatusCodes.SignInRequired, null);
		}

		/// <summary>Test hook: back to a fresh app: no platform, no test user, no achievements.</summary>
		public static void Reset()
		{
			instance = null;
			TestUserId = null;
			TestUserName = null;
			Achievements.Clear();
		}

		class LocalUser : ILocalUser
		{
			public bool authenticated { get; private set; }
			public string userName { get; private set; }
			public string id { get; private set; }

			public void Authenticate(Action<bool> callback)
			{
				if(TestUserId != null)
				{
					id = TestUserId;
					userName = TestUserName;
					authenticated = true;
				}
				callback(authenticated);
			}

			public void SignOut()
			{
				authenticated = false;
				id = null;
				userName = null;
			}
		}
	}
}
