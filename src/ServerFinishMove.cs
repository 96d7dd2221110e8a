using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Settles a trick once four cards are down, keeps trick and round counts, and closes the betting
/// phase.
/// </summary>
public class ServerFinishMove : NetworkBehaviour
{
    private Server server;

    private int turnsFinished = 0;
    private int roundsFinished = 0;

    private void Start()
    {
        server = GetComponent<Server>();
    }

    // Update is called once per frame
    void Update()
    {

    }


    public bool FinishMove(string playerNetworkId, string cardNetworkId)
    {
        // Returning false makes the caller pass the turn on; true means the coroutine will pick
        // the next player.
        if (GameManager.instance.cardsOnTable.Count != 4)//<- if not four cards being played, dont handle turn finishing
        {
            return false;
        }
        
        StartCoroutine(IFinishTurn(1));
        return true;
    }

    IEnumerator IFinishTurn(int waitFor)
    {
        yield return new WaitForSeconds(waitFor);//<- wait for second after cards are played so players can see which card is played last

        #region Find winner
        List<Card> trumpsPlayed = new List<Card>();

        foreach (Card c in GameManager.instance.cardsOnTable)
        {
            if(c.type == "spades")
            {
                trumpsPlayed.Add(c);
            }
        }

        string winnerId;

        // Any spade beats the led suit, and the highest spade wins.
        if (trumpsPlayed.Count != 0)//<- if trumps are played, trui to get the trump with the highest value 
        {
            int highestValue = 0;
            Card highestTrump = null;

            foreach (Card c in trumpsPlayed)
            {
                if (c.value > highestValue)
                {
                    highestValue = c.value;
                    highestTrump = c;
                }
            }
            winnerId = highestTrump.playerNetworkId;
        }
        else//<- if no trumps are played, try to get the biggest card of the type that was played first
        {
            int highestValueType = 0;
            Card biggestCardOfThatType = null;

            foreach (Card c in GameManager.instance.cardsOnTable)
            {
                // Off-suit cards cannot win; the highest card of the first card's suit takes the
                // trick.
                if(c.value > highestValueType &&  c.type == GameManager.instance.cardsOnTable[0].type)
                {
                    highestValueType = c.value;
                    biggestCardOfThatType = c;
                }
            }
            winnerId = biggestCardOfThatType.playerNetworkId;
        }

        GameManager.instance.GetAllPlayers()[winnerId].WinTurn();

        #endregion

        foreach(Card c in GameManager.instance.cardsOnTable)
        {
            int effectId = 0;

            if(c.playerNetworkId == winnerId)
            {
                // effectId is -1 for the winner's card and 0 for the rest and is passed on to
                // RpcDestroyCard.
                effectId = -1;
            }

            server.RpcDestroyCard(c.networkId,effectId);
        }

        CardPlayed(string.Empty);

        turnsFinished++;

        // 13 tricks of 4 cards use up the 52-card deck and end the round.
        if(turnsFinished == 13)
        {
            turnsFinished = 0;
            FinishRound();
        }

        StartCoroutine(ISetNext(winnerId));
    }
    
    IEnumerator ISetNext(string nextPlayerId)
    {
        // The 2 s pause comes on top of the 1 s pause in IFinishTurn.
        yield return new WaitForSeconds(2);

        server.RpcSetNext(nextPlayerId);
    }

    public void FinishRound()
    {
        roundsFinished++;

        foreach(KeyValuePair<string,Player> item in GameManager.instance.GetAllPlayers())
        {
            RpcPlayerPoint(item.Value.networkId, item.Value.winningTurnInRound);
        }

        StartCoroutine(GameManager.instance.IShowAd());
    }

    public void CardPlayed(string cardNetworkId)
    {
        if (cardNetworkId == string.Empty)
        {
            while (GameManager.instance.cardsOnTable.Count != 0)
            {
                GameManager.instance.cardsOnTable.RemoveAt(0);
            }
        }
        else
        {
            GameManager.instance.cardsOnTable.Add(GameManager.instance.GetCard(cardNetworkId));

            GameManager.instance.UnregisterPlayerCard(GameManager.instance.GetCard(cardNetworkId).playerNetworkId, GameManager.instance.GetCard(cardNetworkId));
        }
    }

    [ClientRpc]
    public void RpcPlayerPoint(string playerNetworkId, int winningTurn)
    {
        Player player = GameManager.instance.GetPlayer(playerNetworkId);
        player.winningTurnInRound = winningTurn;

        ScoreDetail detail = new ScoreDetail { bet = player.bet, pointGain = player.winningTurnInRound};

        // Below the bet, bag is 0 and pointGain loses ten a bid trick; otherwise, e.g. bet 3 with
        // 5 tricks gives bag 2 and pointGain 32.
        if (player.winningTurnInRound < player.bet)
        {
            detail.bag = 0;
            detail.score = 0;
            detail.pointGain = -player.bet * 10;
        }
        else
        {
            detail.bag = player.winningTurnInRound - player.bet;
            detail.pointGain = player.bet * 10 + detail.bag;
            
        }

        player.scoresInGame.Add(detail);

        player.winningTurnInRound = 0;
    }

    public bool FinishBet(string playerNetworkId, int bet)
    {
        // The bets are cleared only after all four are in, so the next round starts empty.
        if(GameManager.instance.betsOnTable.Count !=4)//<-if not four bets has been made dont handle bet finishing
        {
            return false;
        }

        while(GameManager.instance.betsOnTable.Count != 0)
        {
            GameManager.instance.betsOnTable.RemoveAt(0);
        }

        server.RpcChangeGameState(GameManager.GameState.PLAYING);

        // The opening player moves one seat each round, going by roundsFinished % 4.
        server.RpcSetNext(GameManager.instance.GetAllPlayers().ElementAt(roundsFinished % 4).Value.networkId);

        return true;
    }
}
