using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Drives a bot seat. When a flag is set and the game is in the matching state, it clears the flag
/// and asks the server to choose.
/// </summary>
public class PlayerBot : NetworkBehaviour
{
	private Player player;
	private PlayerMove playerMove;
	private PlayerBet playerBet;


	private void Start()
	{
		player = GetComponent<Player>();
		playerMove = GetComponent<PlayerMove>();
		playerBet = GetComponent<PlayerBet>();
	}

	private void Update()
	{
		if (!player.isBot)
		{
			return;
		}

		if (!playerMove.needToMove && !playerBet.needToBet)
		{
			return;
		}

		if (playerMove.needToMove && GameManager.instance.gameState == GameManager.GameState.PLAYING)
		{
			// Cleared before the command so the next frame does not send it again.
			playerMove.needToMove = false;
			CmdBotMove();
		}
		else if (playerBet.needToBet && GameManager.instance.gameState == GameManager.GameState.BETTING)
		{
			playerBet.needToBet = false;
			CmdBotBet();
		}
	}

	[Command]
	private void CmdBotMove()
	{
		Card cardSelected = null;

		// If this is the first move of the round of the trick
		if (GameManager.instance.cardsOnTable.Count == 0)
		{
			// Leads with cards[0], the lowest card of the first non-empty suit in hearts, clubs,
			// diamonds, spades order.
			cardSelected = player.cards[0];
		}
		else
		{
			string firstCardType = GameManager.instance.cardsOnTable[0].type;
			List<Card> sameTypeCards = player.GetCardsOfType(firstCardType);
			if (sameTypeCards.Count != 0) // If bot has cards of that type, follow
			{

				bool hasSpadesOnTable = false;
				foreach (Card card in GameManager.instance.cardsOnTable)
				{
					// Only a spade played onto a non-spade lead counts. When spades were led, this
					// stays false.
					if (card.type == "spades" && firstCardType != "spades")
					{
						hasSpadesOnTable = true;
						break;
					}
				}

				// If theres spades this round, dont play more
				if (hasSpadesOnTable)
				{
					cardSelected = sameTypeCards[0];
				}
				else // If theres no spades, play the higher card
				{
					// Plays the lowest own card above the highest card of the led suit, otherwise
					// the lowest of that suit. With 5 and 10 on the table, hand 4, 8, 12 plays 12,
					// and hand 4, 8 plays 4.
					int highestValueOnSameType = 0;
					foreach (Card card in GameManager.instance.cardsOnTable)
					{
						if (card.value > highestValueOnSameType && card.type == firstCardType)
						{
							highestValueOnSameType = card.value;
						}
					}
					for (var i = 0; i < sameTypeCards.Count; i++)
					{
						if (sameTypeCards[i].value > highestValueOnSameType)
						{
							cardSelected = sameTypeCards[i];
							break;
						}
						else if (sameTypeCards.Count == i + 1)
						{
							cardSelected = sameTypeCards[0];
						}
					}
				}
			}
			else // if bot doesnt have cards of that type, use spades or shed
			{
				List<Card> spadesList = player.GetCardsOfType("spades");
				// If there's no spades, shed
				if (spadesList.Count == 0)
				{
					// Starts at 99 so any lower value is taken. Ties keep the earlier card in
					// cards.
					Card smallestValueCard = null;
					int smallestValue = 99;
					foreach (Card card in player.cards)
					{
						if (card.value < smallestValue)
						{
							smallestValueCard = card;
							smallestValue = card.value;
						}
					}
					cardSelected = smallestValueCard;
				}
				else // If there's spades, use it
				{
					// Index 0 is the lowest spade because suit lists are kept ascending.
					cardSelected = spadesList[0];
				}
			}
		}

		GetComponent<PlayerMove>().InitializeBotMove(cardSelected);
	}

	[Command]
	public void CmdBotBet()
	{
		// Bots always bid 1.
		GetComponent<PlayerBet>().InitializeBotBet(1);
	}

}
