// Stand-in for the GameSparks SDK's response classes the game reads: typed views over the reply's
// GSData (field names as the server writes them).
using GameSparks.Core;

namespace GameSparks.Api.Responses
{
	public class AuthenticationResponse : GSTypedResponse
	{
		public AuthenticationResponse(GSData data) : base(data) {}
		public string DisplayName { get { return response.GetString("displayName"); } }
	}

	public class AccountDetailsResponse : GSTypedResponse
	{
		public AccountDetailsResponse(GSData data) : base(data) {}
	}

	public class LogEventResponse : GSTypedResponse
	{
		public LogEventResponse(GSData data) : base(data) {}
	}

	public class PushRegistrationResponse : GSTypedResponse
	{
		public PushRegistrationResponse(GSData data) : base(data) {}
	}

	/// <summary>Its JSONData holds one object per requested leaderboard, under the leaderboard's short code.</summary>
	public class GetLeaderboardEntriesResponse : GSTypedResponse
	{
		public GetLeaderboardEntriesResponse(GSData data) : base(data) {}
	}

	public class LeaderboardDataResponse : GSTypedResponse
	{
		public LeaderboardDataResponse(GSData data) : base(data) {}

		public GSEnumerable<_LeaderboardData> Data
		{
			get { return new GSEnumerable<_LeaderboardData>((System.Collections.Generic.List<object>)response.GetObjectList("data"), d => new _LeaderboardData(d)); }
		}

		/// <summary>One leaderboard row; score fields are read by name with GetNumberValue.</summary>
		public class _LeaderboardData
		{
			protected readonly GSData response;

			public _LeaderboardData(GSData data) { response = data; }

			public string UserName { get { return response.GetString("userName"); } }
			public long? Rank { get { return GetNumberValue("rank"); } }
			public GSData ExternalIds { get { return response.GetGSData("externalIds"); } }

			public long? GetNumberValue(string name)
			{
				double? value = response.GetDouble(name);
				return value.HasValue ? (long?)(long)value.Value : null;
			}
		}
	}

	public class AroundMeLeaderboardResponse : GSTypedResponse
	{
		public AroundMeLeaderboardResponse(GSData data) : base(data) {}

		public GSEnumerable<_LeaderboardData> Data
		{
			get { return new GSEnumerable<_LeaderboardData>((System.Collections.Generic.List<object>)response.GetObjectList("data"), d => new _LeaderboardData(d)); }
		}

		public class _LeaderboardData : LeaderboardDataResponse._LeaderboardData
		{
			public _LeaderboardData(GSData data) : base(data) {}
		}
	}
}
