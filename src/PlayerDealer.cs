/*
 * Keeps a card prefab reference; Start and Update do nothing.
 */
using UnityEngine;
using UnityEngine.Networking;

public class PlayerDealer : NetworkBehaviour
{
	[SerializeField]
	private GameObject cardPrefab;

	private void Start()
	{

	}

	private void Update()
	{
	}
}
