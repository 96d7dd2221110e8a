using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// The game's state and every client's registry of seats and cards, keyed by their netId strings.
/// </summary>
public class GameManager : MonoBehaviour
{
	public static GameManager instance;

	public enum GameState
	{
		WAITING_FOR_PLAYERS,
		DEALING,
		BETTING,
		PLAYING
	}

	public GameState gameState;
	public Player localPlayer;
	public List<Card> cardsOnTable = new List<Card>();
	public List<int> betsOnTable = new List<int>();

	private Dictionary<string, Player> players = new Dictionary<string, Player>();
	private Dictionary<string, Card> cards = new Dictionary<string, Card>();
	private Dictionary<string, List<Card>> playerCards = new Dictionary<string, List<Card>>();

	private void Awake()
	{
		if (instance != null)
		{
			Debug.Log("Only one GameManager should be created.");
			return;
		}

		instance = this;
	}

	public void RegisterPlayer(string networkId, Player player)
	{
		players[networkId] = player;

		// Every client registers the seats in spawn order, so linking them in that order gives each
		// client the same ring.
		List<Player> seats = new List<Player>(players.Values);
		for (int i = 0; i < seats.Count; i++)
		{
			seats[i].nextPlayer = seats[(i + 1) % seats.Count];
		}
	}

	public Player GetPlayer(string networkId)
	{
		return players[networkId];
	}

	public Dictionary<string, Player> GetAllPlayers()
	{
		return players;
	}

	public void RegisterCard(string networkId, Card card)
	{
		cards[networkId] = card;
	}

	public Card GetCard(string networkId)
	{
		return cards[networkId];
	}

	public Dictionary<string, Card> GetAllCards()
	{
		return cards;
	}

	/// <summary>
	/// The server's own list of the cards each seat holds.
	/// </summary>
	public void RegisterPlayerCard(string playerNetworkId, Card card)
	{
		if (!playerCards.ContainsKey(playerNetworkId))
		{
			playerCards[playerNetworkId] = new List<Card>();
		}

		playerCards[playerNetworkId].Add(card);
	}

	public void UnregisterPlayerCard(string playerNetworkId, Card card)
	{
		if (playerCards.ContainsKey(playerNetworkId))
		{
			playerCards[playerNetworkId].Remove(card);
		}
	}

	/// <summary>
	/// Shows the ad between rounds, then has the next round dealt.
	/// </summary>
	public IEnumerator IShowAd()
	{
		// The same pause as ServerFinishMove.ISetNext, which starts after this and so resumes after it.
		yield return new WaitForSeconds(2);

		Advertisement.Show();

		Server.instance.RpcChangeGameState(GameState.DEALING);
	}
}
