/*
 * Routes a played card to the server: human plays pass a needToMove gate, while bot plays skip it
 * and wait one second, and both go through CmdMove to ServerCheckMove, keyed by this object's
 * netId. Move shows the card's face, throws it toward the table side that matches the mover's seat
 * relative to the local player, and takes it out of this object's hand.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class PlayerMove : NetworkBehaviour
{
	private Player player;
	public bool needToMove;

	private void Start()
	{
		player = GetComponent<Player>();
	}

	private void Update()
	{
		if (player.isBot)
		{
			return;
		}
	}

	public void InitializeMove(Card c)
	{
		if (player.isBot)
		{
			return;
		}

		// needToMove is cleared before sending, so repeated input plays only one card until the
		// flag is set again.
		if (!needToMove)
		{
			return;
		}

		needToMove = false;

		CmdMove(player.networkId, c.networkId);
	}

	public void InitializeBotMove(Card c)
	{
		StartCoroutine(BotMoveWithDelay(c));
	}

	private IEnumerator BotMoveWithDelay(Card c)
	{
		yield return new WaitForSeconds(1);
		CmdMove(player.networkId, c.networkId);
	}

	[Command]
	public void CmdMove(string playerNetworkId, string cardNetworkId)
	{
		// The playerNetworkId argument goes unused; this object's netId identifies the mover.
		Server.instance.GetComponent<ServerCheckMove>().CheckMove(netId.ToString(), cardNetworkId);
	}

	/// <summary>
	/// The funcion that does the "dirty work" of moving a card
	/// </summary>
	/// <param name="playerNetworkId">The network id of the player that commands the card to move</param>
	/// <param name="cardNetworkId">The card network id that is being moved</param>
	public void Move(string playerNetworkId, string cardNetworkId)
	{
		Card card = GameManager.instance.GetCard(cardNetworkId);
		int cardMoveByOffset = 0;
		// Seat offset comes from walking the local player's nextPlayer ring: 0 is self at the
		// bottom, 1 the right, 2 across at the top and 3 the left. If none match, the card keeps
		// its position and the offset stays 0.
		if (GameManager.instance.GetPlayer(playerNetworkId) == GameManager.instance.localPlayer)
		{
			card.transform.position = new Vector3(0, -5.0f, -3.0f);
			cardMoveByOffset = 0;
		}
		else if (GameManager.instance.GetPlayer(playerNetworkId) == GameManager.instance.localPlayer.nextPlayer)
		{
			card.transform.position = new Vector3(5.0f, 0, -3.0f);
			cardMoveByOffset = 1;
		}
		else if (GameManager.instance.GetPlayer(playerNetworkId) == GameManager.instance.localPlayer.nextPlayer.nextPlayer)
		{
			card.transform.position = new Vector3(0.0f, 5.0f, -3.0f);
			cardMoveByOffset = 2;
		}
		else if (GameManager.instance.GetPlayer(playerNetworkId) == GameManager.instance.localPlayer.nextPlayer.nextPlayer.nextPlayer)
		{
			card.transform.position = new Vector3(-5.0f, 0, -3.0f);
			cardMoveByOffset = 3;
		}

		card.GetComponent<MeshRenderer>().material.mainTexture = card.frontTexture;
		foreach (var item in card.GetComponentsInChildren<MeshRenderer>())
		{
			item.enabled = true;
		}
		card.Throw(cardMoveByOffset);
		// The card is removed from this object's Player, not from the player looked up by
		// playerNetworkId.
		player.RemoveFromHand(card);
	}

}
