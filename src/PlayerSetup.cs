/*
 * Sets up each seat: on every client it stores the netId string as the player's networkId and
 * registers the player in GameManager. For the local human seat it creates and links the UI, and
 * it disables GameMaster on non-local human seats.
 */
using UnityEngine;
using UnityEngine.Networking;

public class PlayerSetup : NetworkBehaviour
{

	public GameObject playerUIPrefab;
	public GameObject playerUI;

	private void Start()
	{
		// Bots leave before this point, so they keep GameMaster enabled and never get a UI.
		if (GetComponent<Player>().isBot)
		{
			return;
		}
		if (!isLocalPlayer)
		{
			GetComponent<GameMaster>().enabled = false;
		}
		else
		{
			// Create player UI
			playerUI = Instantiate(playerUIPrefab);
			playerUI.GetComponent<PlayerUI>().SetPlayer(GetComponent<Player>());
		}
	}

	private void Update()
	{
		if (GetComponent<Player>().isBot)
		{
			return;
		}
		if (playerUI != null)
		{
			playerUI.GetComponent<PlayerUI>().UpdatePlayerMoving();
		}
	}

	public override void OnStartServer()
	{
		base.OnStartServer();
	}

	public override void OnStartClient()
	{
		base.OnStartClient();
		string netID = GetComponent<NetworkIdentity>().netId.ToString();
		Player player = GetComponent<Player>();
		player.networkId = netID;
		GameManager.instance.RegisterPlayer(netID, player);
	}
}
