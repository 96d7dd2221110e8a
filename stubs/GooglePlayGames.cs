// Stand-in for the Google Play Games sign-in: the local user is signed in once the platform is set up and active.
using System;
using GooglePlayGames.BasicApi;
using UnityEngine;

namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		public class Builder
		{
			public PlayGamesClientConfiguration Build()
			{
				return new PlayGamesClientConfiguration();
			}
		}
	}
}

namespace GooglePlayGames
{
	public class LocalUser
	{
		public bool authenticated { get; internal set; }
	}

	public class PlayGamesPlatform
	{
		private static PlayGamesPlatform active;
		private PlayGamesClientConfiguration configuration;

		public static PlayGamesPlatform Instance { get; private set; } = new PlayGamesPlatform();

		public LocalUser localUser { get; } = new LocalUser();

		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			Instance = new PlayGamesPlatform { configuration = configuration };
		}

		public static PlayGamesPlatform Activate()
		{
			active = Instance;
			return Instance;
		}

		public void Authenticate(Action<bool> callback, bool silent)
		{
			// Sign-in here only checks that this instance was activated and configured, unlike the
			// plugin, which signs in through Google Play services.
			localUser.authenticated = active == this && configuration != null;
			Debug.Log(localUser.authenticated ? "Signed in to Google Play Games." : "Google Play Games sign-in failed.");
			callback(localUser.authenticated);
		}
	}
}
