/*
 * Drives the game from a console: each pass runs frames until the human seat owes a bet or a move,
 * prints the seats, the table and the hand as text, and turns one typed command into the message a
 * click, a scroll or a quit would send. Print pairs the seats, taken round the ring from the
 * human, with the self, right, across and left rows in that order.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// The console host: runs the scene's frames, prints what the screen shows and turns typed lines into clicks.
Scene scene = Scene.Load();
while (!Engine.quit)
{
	scene.RunUntil(() => scene.humanOwes);
	// One frame more, so the texts show the latest turn.
	Engine.Frame();
	Print(scene);

	// Lowercases the line and collapses runs of spaces, so "  Play   3" becomes "play 3"; end of
	// input counts as exit.
	string line = string.Join(" ", (Console.ReadLine() ?? "exit").ToLowerInvariant().Split(' ', StringSplitOptions.RemoveEmptyEntries));
	string[] words = line.Split(' ');
	int number = 0;
	bool numbered = words.Length == 2 && int.TryParse(words[1], out number);
	if (words[0] == "bet" && numbered)
	{
		scene.ui.betScreenPrefab.SendMessage("Bet", number);
	}
	else if (words[0] == "play" && numbered)
	{
		// The command is 1-based, so "play 1" is cards[0]; an out-of-range number goes back to the
		// top of the loop, where the human still owes and the state is printed again.
		if (number < 1 || number > scene.human.cards.Count)
		{
			Console.WriteLine("There is no card " + number + " in your hand.");
			continue;
		}
		Card card = scene.human.cards[number - 1];
		card.gameObject.SendMessage("OnMouseDown");
		// A card still in the hand after the click was refused by the move check.
		if (scene.human.cards.Contains(card))
		{
			Console.WriteLine(Name(card) + " can't be played now.");
		}
	}
	else if (line == "wheel up" || line == "wheel down")
	{
		// The axis holds only for the next frame, which the next RunUntil or Engine.Frame runs.
		Input.SetAxis("Mouse ScrollWheel", line == "wheel up" ? 0.1f : -0.1f);
	}
	else if (line == "exit")
	{
		scene.lobby.gameObject.SendMessage("ExitApplication");
	}
	else
	{
		Console.WriteLine("Commands: bet N, play N, wheel up, wheel down, exit");
	}
}

static string Name(Card card) => card.frontTexture.name.Replace('_', ' ');

static void Print(Scene scene)
{
	PlayerUI ui = scene.ui;
	Player[] seats = { scene.human, scene.human.nextPlayer, scene.human.nextPlayer.nextPlayer, scene.human.nextPlayer.nextPlayer.nextPlayer };
	Text[] rows = { ui.self, ui.right, ui.across, ui.left };

	Console.WriteLine();
	Console.WriteLine(GameManager.instance.gameState + "    " + scene.timeScaleText.text);
	foreach (Text row in rows)
	{
		Console.WriteLine("  " + row.gameObject.name.PadRight(8) + row.text + (row.color.Equals(Color.green) ? "  <" : ""));
	}
	// Each table card is labelled with the row whose seat's networkId matches the card's
	// playerNetworkId.
	Console.WriteLine("Table: " + string.Join(", ", GameManager.instance.cardsOnTable.Select(c => Name(c) + " (" + rows[Array.FindIndex(seats, p => p.networkId == c.playerNetworkId)].gameObject.name + ")")));
	Console.WriteLine("Hand:  " + string.Join("  ", scene.human.cards.Select((c, i) => (i + 1) + ") " + Name(c))));
	if (ui.betScreenPrefab.activeSelf)
	{
		Console.WriteLine("Your bet:");
	}
	if (scene.human.GetComponent<PlayerMove>().needToMove)
	{
		Console.WriteLine("Your move:");
	}
}
