// Stand-in for the Facebook SDK's results: IResult, ILoginResult, IAppInviteResult and the
// FacebookDelegate callbacks that receive them.
namespace Facebook.Unity
{
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public interface IResult
	{
		bool Cancelled { get; }
		string Error { get; }
	}

	public interface ILoginResult : IResult
	{
		AccessToken AccessToken { get; }
	}

	public interface IAppInviteResult : IResult
	{
	}

	internal class Result : ILoginResult, IAppInviteResult
	{
		public bool Cancelled { get; private set; }
		public string Error { get { return null; } }
		public AccessToken AccessToken { get; private set; }

		public Result(bool cancelled, AccessToken accessToken)
		{
			Cancelled = cancelled;
			AccessToken = accessToken;
		}
	}
}
