/*
 * Runs the local player's scoreboard and bet panel. After WAITING_FOR_PLAYERS it redraws four
 * labels every frame, reaching the right, across and left seats by walking the nextPlayer ring
 * one, two and three steps. Each label reads tricks won, bet and point total, and is green while
 * that seat must move or bet, red otherwise. Bet input goes on to PlayerBet.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PlayerUI : MonoBehaviour
{
	public Text self, right, across, left, debugs;

	private Player player;

	public GameObject betScreenPrefab;

	private void Update()
	{
		if (GameManager.instance.gameState == GameManager.GameState.WAITING_FOR_PLAYERS)
		{
			return;
		}
		UpdatePlayerInfos();
	}

	public void SetPlayer(Player p)
	{
		player = p;
	}

	public void UpdatePlayerInfos()
	{
		// Two tricks won, a bet of 3 and score details gaining 40 and −10 give "2/3 30".
		string text = player.winningTurnInRound.ToString() + "/" + player.bet.ToString() + " " + player.scoresInGame.Sum(item => item.pointGain).ToString();
		self.text = text;
		// Changes color when needed
		self.color = player.GetComponent<PlayerMove>().needToMove || player.GetComponent<PlayerBet>().needToBet ? Color.green : Color.red;

		// Needs every nextPlayer link in the ring assigned; a missing one throws here on each
		// frame.
		text = player.nextPlayer.winningTurnInRound.ToString() + "/" + player.nextPlayer.bet.ToString() + " " + player.nextPlayer.scoresInGame.Sum(item => item.pointGain).ToString();
		right.text = text;
		// Changes color when needed
		right.color = player.nextPlayer.GetComponent<PlayerMove>().needToMove || player.nextPlayer.GetComponent<PlayerBet>().needToBet ? Color.green : Color.red;

		text = player.nextPlayer.nextPlayer.winningTurnInRound.ToString() + "/" + player.nextPlayer.nextPlayer.bet.ToString() + " " + player.nextPlayer.nextPlayer.scoresInGame.Sum(item => item.pointGain).ToString();
		across.text = text;
		// Changes color when needed
		across.color = player.nextPlayer.nextPlayer.GetComponent<PlayerMove>().needToMove || player.nextPlayer.nextPlayer.GetComponent<PlayerBet>().needToBet ? Color.green : Color.red;

		text = player.nextPlayer.nextPlayer.nextPlayer.winningTurnInRound.ToString() + "/" + player.nextPlayer.nextPlayer.nextPlayer.bet.ToString() + " " + player.nextPlayer.nextPlayer.nextPlayer.scoresInGame.Sum(item => item.pointGain).ToString();
		left.text = text;
		// Changes color when needed
		left.color = player.nextPlayer.nextPlayer.nextPlayer.GetComponent<PlayerMove>().needToMove || player.nextPlayer.nextPlayer.nextPlayer.GetComponent<PlayerBet>().needToBet ? Color.green : Color.red;
	}

	public void UpdatePlayerMoving()
	{
	}

	/// <summary>
	/// Turns the bet panel object on or off.
	/// </summary>
	public void ShowBet(bool toggle)
	{
		betScreenPrefab.SetActive(toggle);
	}

	public void Bet(int bet)
	{
		player.GetComponent<PlayerBet>().InitializeBet(bet);
	}
}
