/*
 * Initializes Google Play Games with a default configuration and makes it the active platform when
 * the scene starts, then signs in unless the user is already authenticated.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;

public class LobbyManager : MonoBehaviour
{
	public void ExitApplication()
	{
		Application.Quit();
	}

	private void Start()
	{
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
			.Build();
		PlayGamesPlatform.InitializeInstance(config);
		PlayGamesPlatform.Activate();

		SignIn();
	}

	void SignIn()
	{
		if (!PlayGamesPlatform.Instance.localUser.authenticated)
		{
			// The trailing true asks for a silent sign-in, with no sign-in interface shown.
			PlayGamesPlatform.Instance.Authenticate((bool success) => {
				if (success)
				{

				}
				else
				{

				}
			}, true);
		}
		else
		{
			Debug.Log("We're already signed in");
		}
	}
}
