// Stand-in for Google Play Games' PlayGamesClientConfiguration and its Builder: the options the
// platform starts with.
namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		public bool IsRequiringGooglePlus { get; private set; }

		public class Builder
		{
			bool requireGooglePlus;

			public Builder RequireGooglePlus()
			{
				requireGooglePlus = true;
				return this;
			}

			public PlayGamesClientConfiguration Build()
			{
				return new PlayGamesClientConfiguration { IsRequiringGooglePlus = requireGooglePlus };
			}
		}
	}
}
