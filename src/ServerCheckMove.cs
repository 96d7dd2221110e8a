/*
 * Checks on the server whether a player's card is a legal play and applies it. Bots are accepted
 * unchecked. A human must follow the suit of the first card on the table and beat its highest card
 * if able, and when void in that suit must play a spade, beating the highest spade if able. An
 * accepted card is sent to clients, put on the table and taken from the hand, then
 * ServerFinishMove closes the trick or the turn passes on; a rejected card returns the turn to the
 * same player.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class ServerCheckMove : NetworkBehaviour
{
    private Server server;

    private void Start()
    {
        server = GetComponent<Server>();
    }

    public void CheckMove(string playerNetworkId, string cardNetworkId)
    {
        Player player = GameManager.instance.GetPlayer(playerNetworkId);

        bool valid = false;


        if (GameManager.instance.GetPlayer(playerNetworkId).isBot)//bot
        {
            valid = true;
        }
        else//not bot
        {
            Card card = GameManager.instance.GetCard(cardNetworkId);

            //no card on the table means first card on turn
            if (GameManager.instance.cardsOnTable.Count == 0)
            {
                valid = true;
            }
            else//if not first card
            {
                // The led suit is the type of the first card put on the table this trick.
                string type = GameManager.instance.cardsOnTable[0].type;
                List<Card> cardsOfType = player.GetCardsOfType(type);

                // Holding the led suit but playing another leaves valid false, so the card is
                // rejected.
                if (cardsOfType.Count != 0)
                {
                    if (card.type == type)
                    {
                        // Highest card of the led suit already on the table; off-suit cards,
                        // trumps included, are ignored here.
                        int highestValue = 0;

                        foreach (Card c in GameManager.instance.cardsOnTable)
                        {
                            if (c.value > highestValue && c.type == type)
                            {
                                highestValue = c.value;
                            }
                        }

                        if (card.value > highestValue)
                        {
                            valid = true;
                        }
                        else
                        {//card value is lower

                            // A lower card is allowed only if no card in hand beats the table,
                            // e.g. with hearts 9 and queen out (highest 12), a 10 is rejected
                            // while the hand still holds the king or ace of hearts.
                            valid = true;

                            foreach (Card c in cardsOfType)
                            {
                                if (c.value > highestValue)//if player has higher card than the highest card on the table for their card type, hes gotta put higher one
                                {
                                    valid = false;
                                    break;
                                }
                            }
                        }
                    }
                }
                else if(cardsOfType.Count ==0)//player doesnt have cards of that type
                {
                    // Spades act as trump when the player cannot follow suit.
                    List<Card> trumpsInHand = player.GetCardsOfType("spades");

                    if(trumpsInHand.Count ==0)
                    {
                        valid = true;
                    }
                    else
                    {
                        // A non-spade while holding spades leaves valid false and is rejected.
                        if(card.type == "spades")
                        {
                            // Starts at 0, so with no spade yet on the table any spade beats it.
                            int highestValue = 0;
                            foreach (Card c in GameManager.instance.cardsOnTable)
                            {
                                if (c.value > highestValue && c.type == "spades")
                                {
                                    highestValue = c.value;
                                }
                            }

                            if(card.value > highestValue)
                            {
                                valid = true;
                            }
                            else
                            {//card value is lower
                                valid = true;

                                foreach (Card c in trumpsInHand)
                                {
                                    if (c.value > highestValue)//if player has higher trump than the highest trump on the table , hes gotta put higher one
                                    {
                                        valid = false;
                                        break;
                                    }
                                }
                            }
                        } 
                    }
                }
            }
        }

        if (valid)
        {
            // Order matters: CardPlayed must add the card to cardsOnTable before FinishMove, which
            // acts only once four cards are there.
            RpcPlayerMove(playerNetworkId, cardNetworkId);

            CardPlayed(cardNetworkId);

            if(GetComponent<ServerFinishMove>().FinishMove(playerNetworkId, cardNetworkId))//<- if finished move no need to set next because coroutine will
            {

            }
            else
            {
                server.RpcSetNext(GameManager.instance.GetPlayer(playerNetworkId).nextPlayer.networkId);
            }
        }
        else
        {
            // A rejected move gives the turn back to the same player to try again.
            server.RpcSetNext(playerNetworkId);
        }
    }

    [ClientRpc]
    private void RpcPlayerMove(string playerNetworkId, string cardNetworkId)
    {
        // Runs on every client to show the move through that player's PlayerMove.
        GameManager.instance.GetPlayer(playerNetworkId).GetComponent<PlayerMove>().Move(playerNetworkId, cardNetworkId);
    }


    public void CardPlayed(string cardNetworkId)
    {
        // An empty id clears the table at the end of a trick; otherwise the card goes on the table
        // and out of its owner's registered hand.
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
}
