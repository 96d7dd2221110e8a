/*
 * Keeps one scene-wide Server and pushes game changes to every client through ClientRpc methods.
 * Awake claims the static instance only if none is set yet. Each RPC writes into
 * GameManager.instance: the game state, which player's turn flag is set, and whether a card's
 * meshes are shown. A card is hidden at once when an effect id is given, otherwise after a
 * two-second coroutine delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class Server : NetworkBehaviour
{
    // The one and only instance of the Server.
    public static Server instance;

    private void Awake()
    {
        // If there's already a Server somewhere in the scene, log a message and stop.
        if (instance != null)
        {
            Debug.Log("Only one Server should be created.");
            // Returning leaves the earlier instance in place; this duplicate object is not
            // removed.
            return;
        }

        // Make this the Server.
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    [ClientRpc]
    public void RpcChangeGameState(GameManager.GameState newGameState)
    {
        GameManager.instance.gameState = newGameState;
    }

    [ClientRpc]
    public void RpcSetNext(string playerNetworkId)
    {
        // Only the flag that matches the current state is changed; in any other state this call
        // does nothing.
        if (GameManager.instance.gameState == GameManager.GameState.BETTING)
        {
            foreach (KeyValuePair<string, Player> playerPair in GameManager.instance.GetAllPlayers())
            {
                playerPair.Value.GetComponent<PlayerBet>().needToBet = false;
            }

            // All flags are cleared first, so afterwards only this player is marked to bet.
            GameManager.instance.GetPlayer(playerNetworkId).GetComponent<PlayerBet>().needToBet = true;
        }
        else if (GameManager.instance.gameState == GameManager.GameState.PLAYING)
        {
            foreach (KeyValuePair<string, Player> playerPair in GameManager.instance.GetAllPlayers())
            {
                playerPair.Value.GetComponent<PlayerMove>().needToMove = false;
            }

            GameManager.instance.GetPlayer(playerNetworkId).GetComponent<PlayerMove>().needToMove = true;
        }
    }

    [ClientRpc]
    public void RpcDestroyCard(string cardNetworkId, int effectId)
    {
        // Any effect id other than -1 hides the card at once and skips the delayed path.
        if (effectId != -1)
        {
            Card card = GameManager.instance.GetCard(cardNetworkId);

            foreach (MeshRenderer mr in card.GetComponentsInChildren<MeshRenderer>())
            {
                mr.enabled = false;
            }

            return;
        }

        StartCoroutine(DestroyCard(cardNetworkId));
    }

    private IEnumerator DestroyCard(string cardNetworkId)
    {
        yield return new WaitForSeconds(2.0f);

        // The card is looked up only after the wait, not when the RPC arrives.
        Card card = GameManager.instance.GetCard(cardNetworkId);

        foreach (MeshRenderer mr in card.GetComponentsInChildren<MeshRenderer>())
        {
            mr.enabled = false;
        }
    }
}
