using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Fills the empty seats with bots and starts the first deal.
/// </summary>
public class GameMaster : NetworkBehaviour
{
	public GameObject botPrefab;

	private void Start()
	{
		// Only the host's own player does this, so the bots are spawned once.
		if (!isServer || !isLocalPlayer)
		{
			return;
		}

		while (GameManager.instance.GetAllPlayers().Count < 4)
		{
			NetworkServer.Spawn(Instantiate(botPrefab));
		}

		Server.instance.RpcChangeGameState(GameManager.GameState.DEALING);
	}
}
