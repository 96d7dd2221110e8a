/*
 * Passes a bet value from a child element to the nearest PlayerUI above it.
 */
using UnityEngine;

public class PlayerUIBet : MonoBehaviour
{
	public void Bet(int bet)
	{
		GetComponentInParent<PlayerUI>().Bet(bet);
	}
}
