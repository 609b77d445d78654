// Stand-in for Google Play Games' CommonStatusCodes: the status of a Play Games call.
namespace GooglePlayGames.BasicApi
{
	public enum CommonStatusCodes
	{
		Success = 0,
		SignInRequired = 4,
	}
}
