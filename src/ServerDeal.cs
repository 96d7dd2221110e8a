/*
 * Runs the deal on the server while the game is in the dealing state. A networked card is spawned
 * for each front texture under CardImages, 52 indices are shuffled with a cryptographic random
 * source, and cards are dealt in turn to the players, with client authority given for human
 * players' cards. Each client then learns every card's rank, suit and owner from its texture name
 * through RpcDrawCard, after which the game moves to betting with the first player to act.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

public class ServerDeal : NetworkBehaviour
{
    private Server server;

    public GameObject cardPrefab;

    private void Start()
    {
        server = GetComponent<Server>();
    }

    // Update is called once per frame
    void Update()
    {
        // Dealing is server-only; clients just receive the RPCs.
        if (!isServer)
        {
            return;
        }

        switch (GameManager.instance.gameState)
        {
            case GameManager.GameState.WAITING_FOR_PLAYERS:

                break;
            case GameManager.GameState.DEALING:

                // Cards are spawned only when none are registered, so later deals reuse the
                // existing cards.
                if (GameManager.instance.GetAllCards().Count == 0)
                {
                    CreateDeck();
                }

                ShuffleAndDealDeck();

                break;
            case GameManager.GameState.PLAYING:

                break;
        }
    }

    public void CreateDeck()
    {
        Object[] textures = Resources.LoadAll("CardImages", typeof(Texture));

        for (int i = 0; i < textures.Length; i++)
        {
            GameObject tempCardGameObject = Instantiate(cardPrefab, new Vector3(0, 0, 0), Quaternion.identity);
            tempCardGameObject.GetComponent<Card>().frontTexture = textures[i] as Texture;
            
            NetworkServer.Spawn(tempCardGameObject);
        }
    }

    /// <summary>
    /// In-place Fisher–Yates shuffle: each pass picks k below n and swaps it into the last
    /// unshuffled slot; the same list is returned.
    /// </summary>
    public List<int> Shuffle(List<int> list)
    {
        using System.Security.Cryptography.RNGCryptoServiceProvider provider = new System.Security.Cryptography.RNGCryptoServiceProvider();

        int n = list.Count;

        while (n > 1)
        {
            byte[] box = new byte[1];
            // Bytes at or above the largest multiple of n are redrawn so that % n stays unbiased,
            // e.g. n = 52 keeps 0..207 and redraws 208..255.
            do provider.GetBytes(box); while (!(box[0] < n * (System.Byte.MaxValue / n)));

            // E.g. n = 52 and byte 100 gives k = 48, which is swapped with index 51.
            int k = box[0] % n;
            n--;
            int value = list[k];
            list[k] = list[n];
            list[n] = value;
        }

        return list;
    }

    public void ShuffleAndDealDeck()
    {
        List<int> list = new List<int>();

        for (int i = 0; i < 52; i++)
        {
            list.Add(i);
        }

        list = Shuffle(list);

        for (int i = 0; i < list.Count; i++)
        {
            // Counts players in dictionary order and stops at position i % 4, so shuffled position
            // 6 goes to the third player; only the first four players can receive cards.
            int whoGonnaGetTheCard = 0;

            foreach (KeyValuePair<string, Player> item in GameManager.instance.GetAllPlayers())
            {
                KeyValuePair<string, Card> card = GameManager.instance.GetAllCards().ElementAt(list[i]);

                if (whoGonnaGetTheCard == i % 4)
                {
                    GameManager.instance.RegisterPlayerCard(item.Key, card.Value);


                    // Authority left from an earlier deal is removed before the card changes
                    // hands.
                    if(card.Value.GetComponent<NetworkIdentity>().clientAuthorityOwner != null)
                    {
                        
                        card.Value.GetComponent<NetworkIdentity>().RemoveClientAuthority(card.Value.GetComponent<NetworkIdentity>().clientAuthorityOwner);
                    }
                    
                    // Bot cards get no client authority, so they stay with the server.
                    if (item.Value.isBot)
                    {
                        RpcDrawCard(card.Value.networkId, item.Key, card.Value.frontTexture.name);
                    }
                    else
                    {
                        card.Value.GetComponent<NetworkIdentity>().AssignClientAuthority(item.Value.GetComponent<NetworkIdentity>().connectionToClient);

                        RpcDrawCard(card.Value.networkId, item.Key, card.Value.frontTexture.name);

                    }

                    break;
                }

                whoGonnaGetTheCard++;
            }
        }

        // Once every card is dealt, the game moves to betting and the first player in order acts
        // first.
        server.RpcChangeGameState(GameManager.GameState.BETTING);

        server.RpcSetNext(GameManager.instance.GetAllPlayers().ElementAt(0).Value.networkId);
    }

    /// <summary>
    /// Runs on every client. The texture name is split on '_' with rank first and suit third; e.g.
    /// a name like "queen_of_hearts" gives value 12 and type "hearts", with aces high at 14.
    /// </summary>
    [ClientRpc]
    public void RpcDrawCard(string networkId,string playerNetworkId, string texture)
    {
        GameObject card = GameManager.instance.GetCard(networkId).gameObject;

        switch(texture.Split('_')[0])
        {
            case"2":
            case "3":
            case "4":
            case "5":
            case "6":
            case "7":
            case "8":
            case "9":
            case "10":
                card.GetComponent<Card>().value = System.Convert.ToInt32(texture.Split('_')[0]);
                break;
            case "jack":
                card.GetComponent<Card>().value = 11;
                break;
            case "queen":
                card.GetComponent<Card>().value = 12;
                break;
            case "king":
                card.GetComponent<Card>().value = 13;
                break;
            case "ace":
                card.GetComponent<Card>().value = 14;
                break;
        }

        card.GetComponent<Card>().type = texture.Split('_')[2];
        card.GetComponent<Card>().playerNetworkId = playerNetworkId;
        // Each client loads the front texture from Resources by the name the server sent.
        card.GetComponent<Card>().frontTexture = Resources.Load("CardImages/" + texture) as Texture;

        // Renderers under the card are turned off before the card is passed to the player's
        // DrawCard.
        foreach(MeshRenderer renderer in card.GetComponentsInChildren<MeshRenderer>())
        {
            renderer.enabled = false;
        }

        Player player = GameManager.instance.GetPlayer(playerNetworkId);

        player.DrawCard(card.GetComponent<Card>());

        
    }
}
