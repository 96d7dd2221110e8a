/*
 * Holds one seat's hand twice over: as four suit lists kept sorted by ascending value, and as a
 * combined list rebuilt from them after every dealt card. Dealt cards enter through DrawCard, and
 * played cards leave through RemoveFromHand, which matches on network id. A human's hand is laid
 * out as a fan once it reaches thirteen cards. The nextPlayer links join the seats into a ring,
 * which the UI and move code walk to find the right, across and left seats.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class Player : NetworkBehaviour
{
	public string networkId;
	public int connectionId;
	public bool isBot;
	/// <summary>
	/// Following this link one, two and three times from the local player gives the right, across
	/// and left seats.
	/// </summary>
	public Player nextPlayer;
	[SerializeField]
	private GameObject cardPrefab;
	public int bet;
	public int winningTurnInRound;
	/// <summary>
	/// Ordered hearts, clubs, diamonds, spades, each suit ascending.
	/// </summary>
	public List<Card> cards = new List<Card>();
	public List<Card> hearts = new List<Card>();
	public List<Card> clubs = new List<Card>();
	public List<Card> diamonds = new List<Card>();
	public List<Card> spades = new List<Card>();
	public List<ScoreDetail> scoresInGame = new List<ScoreDetail>();

	public override void OnStartLocalPlayer()
	{
		GameManager.instance.localPlayer = this;
	}

	private void Start()
	{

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
				break;
			case GameManager.GameState.PLAYING:
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Assigns the same List instances rather than copies, so both Player objects share these lists
	/// afterwards. The network id, connection id and bot flag stay unchanged.
	/// </summary>
	public void BotBehalf(Player p)
	{
		this.nextPlayer = p.nextPlayer;
		this.cards = p.cards;
		this.hearts = p.hearts;
		this.clubs = p.clubs;
		this.diamonds = p.diamonds;
		this.spades = p.spades;
		this.bet = p.bet;
		this.winningTurnInRound = p.winningTurnInRound;
		this.scoresInGame = p.scoresInGame;
	}

	public void DrawCard(Card c)
	{
		// Only bots and the local player's own object record dealt cards; other clients' copies
		// ignore them.
		if (!isBot && !isLocalPlayer)
		{
			return;
		}

		// An unrecognized suit leaves this as a detached list, so the card lands in no suit list
		// and is lost when cards is rebuilt.
		List<Card> handType = new List<Card>();
		switch (c.type)
		{
			case "hearts":
				handType = hearts;
				break;
			case "clubs":
				handType = clubs;
				break;
			case "diamonds":
				handType = diamonds;
				break;
			case "spades":
				handType = spades;
				break;
			default:
				break;
		}
		if (handType.Count == 0)
		{
			handType.Add(c);
		}
		else
		{
			// The card is inserted before the first entry whose value is not smaller, or appended
			// if all are smaller; for [3,7,12] plus 9, index 2 is the first not below 9, giving
			// [3,7,9,12].
			for (var i = 0; i < handType.Count; i++)
			{
				if (handType[i].value < c.value)
				{
					if (i == handType.Count - 1)
					{
						handType.Add(c);
						break;
					}
				}
				else
				{
					handType.Insert(i, c);
					break;
				}
			}
		}

		cards = new List<Card>();
		hearts.ForEach(p => cards.Add(p));
		clubs.ForEach(p => cards.Add(p));
		diamonds.ForEach(p => cards.Add(p));
		spades.ForEach(p => cards.Add(p));

		// Only a human's complete thirteen-card hand is laid out; bots keep theirs hidden.
		if (cards.Count == 13 && !isBot)
		{
			OpenHand();
		}
	}

	[Command]
	public void CmdLog(string playerNetworkId, string text)
	{
		Debug.Log(playerNetworkId + ": " + text);
	}

	public void OpenHand()
	{
		// The angle runs from +0.2857·n to −0.2857·n across the hand (about ±3.71 degrees for 13
		// cards), and rotating around a pivot far below at y=−100 spreads the cards into an arc.
		// Each later card sits 0.01 nearer on z so they overlap in order.
		for (var i = 0; i < cards.Count; i++)
		{
			// Adjust rotation by card position
			var dealRotationZ = Mathf.Lerp(0.2857143f * cards.Count, -0.2857143f * cards.Count, i / ((float)cards.Count - 1));
			// Snap cards to "dealer"
			cards[i].transform.position = new Vector3(0, -2.5f, i * -0.01f - 0.01f);
			// Resetting rotation and scale first makes the fan angle absolute instead of adding to
			// a previous layout.
			cards[i].transform.rotation = Quaternion.identity;
			cards[i].transform.localScale = new Vector3(8f, 8f, 8f);
			cards[i].transform.RotateAround(new Vector3(0, -100, 0), new Vector3(0f, 0f, 1f), dealRotationZ);
			// Turn on drawer
			cards[i].GetComponent<Renderer>().material.mainTexture = cards[i].frontTexture;
			foreach (var item in cards[i].GetComponentsInChildren<MeshRenderer>())
			{
				item.enabled = true;
			}
		}
	}

	/// <summary>
	/// Removes only the first card with a matching network id, from both the combined list and the
	/// suit list chosen by the card's type.
	/// </summary>
	public void RemoveFromHand(Card c)
	{
		for (var i = 0; i < cards.Count; i++)
		{
			if (cards[i].networkId == c.networkId)
			{
				cards.RemoveAt(i);
				break;
			}
		}

		switch (c.type)
		{
			case "hearts":
				for (var i = 0; i < hearts.Count; i++)
				{
					if (hearts[i].networkId == c.networkId)
					{
						hearts.RemoveAt(i);
						break;
					}
				}
				break;
			case "clubs":
				for (var i = 0; i < clubs.Count; i++)
				{
					if (clubs[i].networkId == c.networkId)
					{
						clubs.RemoveAt(i);
						break;
					}
				}
				break;
			case "diamonds":
				for (var i = 0; i < diamonds.Count; i++)
				{
					if (diamonds[i].networkId == c.networkId)
					{
						diamonds.RemoveAt(i);
						break;
					}
				}
				break;
			case "spades":
				for (var i = 0; i < spades.Count; i++)
				{
					if (spades[i].networkId == c.networkId)
					{
						spades.RemoveAt(i);
						break;
					}
				}
				break;
			default:
				break;
		}



	}

	/// <summary>
	/// Returns the live suit list, so changes made by callers alter the hand; unknown names give
	/// null.
	/// </summary>
	public List<Card> GetCardsOfType(string type)
	{
		switch (type)
		{
			case "hearts":
				return hearts;
			case "clubs":
				return clubs;
			case "diamonds":
				return diamonds;
			case "spades":
				return spades;
			default:
				return null;
		}
	}

	

	/// <summary>
	/// Tricks won this round, shown against the bet as won/bet.
	/// </summary>
	public void WinTurn()
	{
		winningTurnInRound++;
	}
}
