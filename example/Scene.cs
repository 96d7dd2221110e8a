/*
 * Builds in code the objects the Unity scene and its prefabs would hold: a GameManager, inactive
 * prefabs for a card, a player UI, a bot and a player, a spawned server with its dealing, checking
 * and finishing components, a time-scale text and a lobby. Last it copies the player prefab and
 * adds it for connection 0, so it becomes the host's local player. That player's GameMaster then
 * fills the other seats on the first frame. RunUntil advances Engine frames until a condition
 * holds.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// Builds what the Unity scene and its prefabs hold, and runs its frames, for the console host and the tests.
/// </summary>
public class Scene
{
	public Player human;
	public TextMeshProUGUI timeScaleText;
	public LobbyManager lobby;

	public PlayerUI ui => human.GetComponent<PlayerSetup>().playerUI.GetComponent<PlayerUI>();
	/// <summary>
	/// True while the human seat still has to bet or to move; the host and the tests run frames
	/// until it holds.
	/// </summary>
	public bool humanOwes => human.GetComponent<PlayerBet>().needToBet || human.GetComponent<PlayerMove>().needToMove;

	public static Scene Load()
	{
		// A new scene starts the engine and the game's singletons afresh.
		Engine.Reset();
		// GameManager's Awake keeps an existing instance and ignores a new one, so the field is
		// cleared before the new GameManager is added; Server.instance is cleared with it.
		GameManager.instance = null;
		Server.instance = null;
		Scene scene = new Scene();

		new GameObject("GameManager").AddComponent<GameManager>();

		// Prefabs sit under an inactive holder, so they never start or update.
		GameObject prefabs = new GameObject("Prefabs");
		prefabs.SetActive(false);

		GameObject cardPrefab = Child(prefabs, "Card");
		cardPrefab.AddComponent<NetworkIdentity>();
		cardPrefab.AddComponent<Card>();
		cardPrefab.AddComponent<MeshRenderer>();

		GameObject uiPrefab = Child(prefabs, "PlayerUI");
		PlayerUI ui = uiPrefab.AddComponent<PlayerUI>();
		ui.self = Child(uiPrefab, "self").AddComponent<Text>();
		ui.right = Child(uiPrefab, "right").AddComponent<Text>();
		ui.across = Child(uiPrefab, "across").AddComponent<Text>();
		ui.left = Child(uiPrefab, "left").AddComponent<Text>();
		ui.debugs = Child(uiPrefab, "debugs").AddComponent<Text>();
		ui.betScreenPrefab = Child(uiPrefab, "BetPanel");
		ui.betScreenPrefab.AddComponent<PlayerUIBet>();
		// Copies made from this prefab start with the bet panel hidden.
		ui.betScreenPrefab.SetActive(false);

		// The bot prefab passes no botPrefab, so PlayerPrefab points the bot's GameMaster at the
		// bot prefab itself; the player prefab's GameMaster gets the bot prefab.
		GameObject botPrefab = PlayerPrefab(prefabs, "Bot", uiPrefab, null);
		botPrefab.GetComponent<Player>().isBot = true;
		GameObject playerPrefab = PlayerPrefab(prefabs, "Player", uiPrefab, botPrefab);

		GameObject server = new GameObject("Server");
		server.AddComponent<NetworkIdentity>();
		server.AddComponent<Server>();
		server.AddComponent<ServerDeal>().cardPrefab = cardPrefab;
		server.AddComponent<ServerCheckBet>();
		server.AddComponent<ServerCheckMove>();
		server.AddComponent<ServerFinishMove>();
		// After Engine.Reset the netId count starts at zero, so the server takes netId 1 and the
		// human's player takes 2.
		NetworkServer.Spawn(server);

		GameObject timeScale = new GameObject("TimeScale");
		scene.timeScaleText = timeScale.AddComponent<TextMeshProUGUI>();
		scene.timeScaleText.text = "Time Scale : 1";
		timeScale.AddComponent<AdjustTimeScale>();

		scene.lobby = new GameObject("LobbyManager").AddComponent<LobbyManager>();

		GameObject player = UnityEngine.Object.Instantiate(playerPrefab);
		// A new connection has connectionId 0, which makes this the local player, so isLocalPlayer
		// holds and OnStartLocalPlayer runs for its behaviours.
		NetworkServer.AddPlayerForConnection(new NetworkConnection(), player, 0);
		scene.human = player.GetComponent<Player>();
		return scene;
	}

	private static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}

	private static GameObject PlayerPrefab(GameObject prefabs, string name, GameObject uiPrefab, GameObject botPrefab)
	{
		GameObject prefab = Child(prefabs, name);
		prefab.AddComponent<NetworkIdentity>();
		prefab.AddComponent<Player>();
		prefab.AddComponent<PlayerBet>();
		prefab.AddComponent<PlayerMove>();
		prefab.AddComponent<PlayerBot>();
		prefab.AddComponent<PlayerSetup>().playerUIPrefab = uiPrefab;
		// A null botPrefab falls back to this prefab.
		prefab.AddComponent<GameMaster>().botPrefab = botPrefab ?? prefab;
		return prefab;
	}

	/// <summary>
	/// Runs frames until done holds, the game quits or the given game time has passed; says whether done holds.
	/// </summary>
	public bool RunUntil(Func<bool> done, float seconds = 60f)
	{
		// Each frame adds frameStep times timeScale to Time.time, so at scale 1 the default 60
		// seconds is 3000 frames; a lower scale runs more frames.
		float end = Time.time + seconds;
		while (!done() && !Engine.quit && Time.time < end)
		{
			Engine.Frame();
		}
		// done is checked once more, so the result reflects the state after the last frame, even
		// when quitting or the time limit ended the loop.
		return done();
	}
}
