// Stand-in for the Facebook SDK's FB: initialisation, login and logout. With no Facebook to reach,
// sign-in is refused (nobody is logged in) unless a test has set TestUser, whose login then succeeds.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
	public static class FB
	{
		/// <summary>Test hook: the account a login signs in; null (the default) refuses sign-in.</summary>
		public static AccessToken TestUser;

		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		public static void Init(Action onInitComplete)
		{
			IsInitialized = true;
			onInitComplete();
		}

		/// <summary>Reports an app launch to Facebook's analytics; nothing is sent here.</summary>
		public static void ActivateApp()
		{
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			AccessToken.CurrentAccessToken = TestUser;
			callback(new Result());
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
		}

		/// <summary>Test hook: back to a fresh app: not initialised, nobody logged in, no test user.</summary>
		public static void Reset()
		{
			IsInitialized = false;
			AccessToken.CurrentAccessToken = null;
			TestUser = null;
		}

		public static class Mobile
		{
			/// <summary>The invite dialog cannot open here, so it answers at once.</summary>
			public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl, FacebookDelegate<IAppInviteResult> callback)
			{
				callback(new Result());
			}
		}
	}
}
