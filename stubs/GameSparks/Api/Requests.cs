// Stand-in for the GameSparks SDK's request classes the game sends: each writes its fields into the
// request JSON under the SDK's field names and is answered with its typed response.
using System.Collections.Generic;
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
	public class DeviceAuthenticationRequest : GSTypedRequest<DeviceAuthenticationRequest, AuthenticationResponse>
	{
		public DeviceAuthenticationRequest() : base(".DeviceAuthenticationRequest", d => new AuthenticationResponse(d)) {}
	}

	public class AccountDetailsRequest : GSTypedRequest<AccountDetailsRequest, AccountDetailsResponse>
	{
		public AccountDetailsRequest() : base(".AccountDetailsRequest", d => new AccountDetailsResponse(d)) {}
	}

	public class FacebookConnectRequest : GSTypedRequest<FacebookConnectRequest, AuthenticationResponse>
	{
		public FacebookConnectRequest() : base(".FacebookConnectRequest", d => new AuthenticationResponse(d)) {}
		public FacebookConnectRequest SetAccessToken(string accessToken) { return Set("accessToken", accessToken); }
		public FacebookConnectRequest SetDoNotLinkToCurrentPlayer(bool value) { return Set("doNotLinkToCurrentPlayer", value); }
		public FacebookConnectRequest SetSwitchIfPossible(bool value) { return Set("switchIfPossible", value); }
		public FacebookConnectRequest SetSyncDisplayName(bool value) { return Set("syncDisplayName", value); }
	}

	public class GooglePlusConnectRequest : GSTypedRequest<GooglePlusConnectRequest, AuthenticationResponse>
	{
		public GooglePlusConnectRequest() : base(".GooglePlusConnectRequest", d => new AuthenticationResponse(d)) {}
		public GooglePlusConnectRequest SetCode(string code) { return Set("code", code); }
		public GooglePlusConnectRequest SetDoNotLinkToCurrentPlayer(bool value) { return Set("doNotLinkToCurrentPlayer", value); }
		public GooglePlusConnectRequest SetSwitchIfPossible(bool value) { return Set("switchIfPossible", value); }
		public GooglePlusConnectRequest SetSyncDisplayName(bool value) { return Set("syncDisplayName", value); }
	}

	public class GameCenterConnectRequest : GSTypedRequest<GameCenterConnectRequest, AuthenticationResponse>
	{
		public GameCenterConnectRequest() : base(".GameCenterConnectRequest", d => new AuthenticationResponse(d)) {}
		public GameCenterConnectRequest SetDisplayName(string value) { return Set("displayName", value); }
		public GameCenterConnectRequest SetExternalPlayerId(string value) { return Set("externalPlayerId", value); }
		public GameCenterConnectRequest SetPublicKeyUrl(string value) { return Set("publicKeyUrl", value); }
		public GameCenterConnectRequest SetSalt(string value) { return Set("salt", value); }
		public GameCenterConnectRequest SetSignature(string value) { return Set("signature", value); }
		public GameCenterConnectRequest SetTimestamp(long value) { return Set("timestamp", value); }
		public GameCenterConnectRequest SetDoNotLinkToCurrentPlayer(bool value) { return Set("doNotLinkToCurrentPlayer", value); }
		public GameCenterConnectRequest SetSwitchIfPossible(bool value) { return Set("switchIfPossible", value); }
		public GameCenterConnectRequest SetSyncDisplayName(bool value) { return Set("syncDisplayName", value); }
	}

	public class PushRegistrationRequest : GSTypedRequest<PushRegistrationRequest, PushRegistrationResponse>
	{
		public PushRegistrationRequest() : base(".PushRegistrationRequest", d => new PushRegistrationResponse(d)) {}
		public PushRegistrationRequest SetPushId(string pushId) { return Set("pushId", pushId); }
	}

	public class LeaderboardDataRequest : GSTypedRequest<LeaderboardDataRequest, LeaderboardDataResponse>
	{
		public LeaderboardDataRequest() : base(".LeaderboardDataRequest", d => new LeaderboardDataResponse(d)) {}
		public LeaderboardDataRequest SetDontErrorOnNotSocial(bool value) { return Set("dontErrorOnNotSocial", value); }
		public LeaderboardDataRequest SetEntryCount(long value) { return Set("entryCount", value); }
		public LeaderboardDataRequest SetLeaderboardShortCode(string value) { return Set("leaderboardShortCode", value); }
		public LeaderboardDataRequest SetSocial(bool value) { return Set("social", value); }
	}

	public class AroundMeLeaderboardRequest : GSTypedRequest<AroundMeLeaderboardRequest, AroundMeLeaderboardResponse>
	{
		public AroundMeLeaderboardRequest() : base(".AroundMeLeaderboardRequest", d => new AroundMeLeaderboardResponse(d)) {}
		public AroundMeLeaderboardRequest SetDontErrorOnNotSocial(bool value) { return Set("dontErrorOnNotSocial", value); }
		public AroundMeLeaderboardRequest SetEntryCount(long value) { return Set("entryCount", value); }
		public AroundMeLeaderboardRequest SetLeaderboardShortCode(string value) { return Set("leaderboardShortCode", value); }
		public AroundMeLeaderboardRequest SetSocial(bool value) { return Set("social", value); }
	}

	public class GetLeaderboardEntriesRequest : GSTypedRequest<GetLeaderboardEntriesRequest, GetLeaderboardEntriesResponse>
	{
		public GetLeaderboardEntriesRequest() : base(".GetLeaderboardEntriesRequest", d => new GetLeaderboardEntriesResponse(d)) {}
		public GetLeaderboardEntriesRequest SetLeaderboards(List<string> leaderboards) { return Set("leaderboards", leaderboards); }
	}

	/// <summary>
	/// Base of the event requests generated for a game's account: sends ".LogEventRequest" with the
	/// event key and one field per attribute. Req is the generated class, so every setter keeps it.
	/// </summary>
	public abstract class LogEventRequest<Req> : GSTypedRequest<Req, LogEventResponse> where Req : LogEventRequest<Req>
	{
		protected LogEventRequest(string eventKey) : base(".LogEventRequest", d => new LogEventResponse(d))
		{
			Set("eventKey", eventKey);
		}
	}
}
