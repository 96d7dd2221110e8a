using UnityEngine;
using UnityEngine.Networking;

public class ServerCheckBet : NetworkBehaviour
{
    // The Server that uses this component.
    private Server server;

    // Start is called before the first frame update
    void Start()
    {
        // Assign server.
        server = GetComponent<Server>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Puts the player's bet in the middle and notifies the other players.
    /// </summary>
    public void CheckBet(string playerNetworkId, int bet)
    {
        // Server puts player's bet in the middle.
        GameManager.instance.betsOnTable.Add(bet);

        // Notify other players that player has bet so they can all see.
        RpcPlayerBet(playerNetworkId, bet);

        // If betting is not finished, move on to the next player.
        if (!GetComponent<ServerFinishMove>().FinishBet(playerNetworkId, bet))
        {
            // Only runs when FinishBet returns false; the turn passes along the nextPlayer chain
            // from the betting player.
            server.RpcSetNext(GameManager.instance.GetPlayer(playerNetworkId).nextPlayer.networkId);
        }
    }

    #region Server Call RPC Functions
    /// <summary>
    /// Runs on every client, so each updates its own copy of the betting player.
    /// </summary>
    [ClientRpc]
    private void RpcPlayerBet(string playerNetworkId, int bet)
    {
        GameManager.instance.GetPlayer(playerNetworkId).GetComponent<PlayerBet>().Bet(bet);
    }
    #endregion
}
