/*
 * Manages a seat's bid: it shows the local player's bid panel during BETTING and hides it during
 * PLAYING. Bids go to the server as a command that ServerCheckBet checks, and Bet only stores the
 * value on Player.
 */
using UnityEngine;
using UnityEngine.Networking;

public class PlayerBet : NetworkBehaviour
{
	private Player player;
	public bool needToBet;

	private void Start()
	{
		player = GetComponent<Player>();
	}

	private void Update()
	{
		if (!isLocalPlayer)
		{
			return;
		}

		switch (GameManager.instance.gameState)
		{
			case GameManager.GameState.WAITING_FOR_PLAYERS:
				break;
			case GameManager.GameState.DEALING:
				break;
			case GameManager.GameState.BETTING:
				GetComponent<PlayerSetup>().playerUI.GetComponent<PlayerUI>().ShowBet(needToBet);
				break;
			case GameManager.GameState.PLAYING:
				GetComponent<PlayerSetup>().playerUI.GetComponent<PlayerUI>().ShowBet(false);
				break;
			default:
				break;
		}
	}

	public void InitializeBet(int bet)
	{
		if (player.isBot)
		{
			return;
		}

		// needToBet is cleared before sending, so repeated input sends just one bid; bots use
		// InitializeBotBet, which skips this check.
		if (!needToBet)
		{
			return;
		}

		needToBet = false;

		CmdBet(player.networkId, bet);
	}

	public void InitializeBotBet(int bet)
	{
		CmdBet(player.networkId, bet);
	}

	[Command]
	public void CmdBet(string playerNetworkId, int bet)
	{
		// The server receives this object's netId, not the playerNetworkId argument.
		Server.instance.GetComponent<ServerCheckBet>().CheckBet(netId.ToString(), bet);
	}

	/// <summary>
	/// The funcion that does the "dirty work" of making player bet
	/// </summary>
	/// <param name="bet">The players bet</param>
	public void Bet(int bet)
	{
		player.bet = bet;
	}
}
