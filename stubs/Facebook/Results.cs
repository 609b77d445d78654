// Stand-in for the Facebook SDK's results: IResult, ILoginResult, IAppInviteResult and the
// FacebookDelegate callbacks that receive them.
namespace Facebook.Unity
{
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public interface IResult
	{
	}

	public interface ILoginResult : IResult
	{
	}

	public interface IAppInviteResult : IResult
	{
	}

	internal class Result : ILoginResult, IAppInviteResult
	{
	}
}
