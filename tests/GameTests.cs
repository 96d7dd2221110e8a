/*
 * xUnit tests that load a fresh Scene for each case, then drive it by running frames and by
 * sending the messages a click, a scroll or a quit would send. Started runs until betting opens
 * and Playing bets 3 for the human and runs until the human must move. Stage rebuilds one seat's
 * hand and the table from card strings, so a rule case starts from a known position. NewCard and
 * NewBot make loose objects outside the scene's deal, for tests of the player's hand handling
 * alone. The cases cover the deal, betting, move checks, bot choices, trick winners, scoring, the
 * scoreboard, the time scale, the lobby and the shuffle.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine, the server and the game manager are shared statics.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
	private static readonly string[] suits = { "hearts", "clubs", "diamonds", "spades" };

	private static List<Card> table => GameManager.instance.cardsOnTable;

	private static Scene Started()
	{
		Scene scene = Scene.Load();
		Assert.True(scene.RunUntil(() => scene.humanOwes));
		return scene;
	}

	private static Scene Playing()
	{
		Scene scene = Started();
		scene.ui.betScreenPrefab.SendMessage("Bet", 3);
		// Bets 3 for the human, then runs until the human owes a move, the point where play opens.
		Assert.True(scene.RunUntil(() => scene.human.GetComponent<PlayerMove>().needToMove));
		return scene;
	}

	private static Player[] Seats(Scene scene)
	{
		Player p = scene.human;
		// Seats in ring order from the human; the tests assume four seats linked as a ring.
		return new[] { p, p.nextPlayer, p.nextPlayer.nextPlayer, p.nextPlayer.nextPlayer.nextPlayer };
	}

	// Tries the hand's cards in order; a refused one stays in the hand with the move still owed.
	private static Card PlayAny(Scene scene)
	{
		// The hand is copied because an accepted card leaves scene.human.cards inside the loop.
		foreach (Card card in scene.human.cards.ToList())
		{
			card.gameObject.SendMessage("OnMouseDown");
			if (!scene.human.cards.Contains(card))
			{
				return card;
			}
			Assert.True(scene.human.GetComponent<PlayerMove>().needToMove);
		}
		throw new Xunit.Sdk.XunitException("no card was accepted");
	}

	private static StringWriter Capture()
	{
		StringWriter output = new StringWriter();
		System.Console.SetOut(output);
		return output;
	}

	/// <summary>
	/// Suit's first letter then value, so hearts 12 gives "h12", the form every card string in
	/// these tests uses.
	/// </summary>
	private static string Spec(Card card) => card.type[0] + card.value.ToString();

	/// <summary>
	/// Single fails the test unless exactly one registered card matches, so each spec must name one
	/// card of the deck.
	/// </summary>
	private static Card Find(string spec) => GameManager.instance.GetAllCards().Values.Single(c => Spec(c) == spec);

	private static Card NewCard(string spec, string networkId)
	{
		Card card = new GameObject("Card").AddComponent<Card>();
		// An unknown first letter gives the suit "stars", which the sorting test shows DrawCard
		// drops.
		card.type = suits.FirstOrDefault(s => s[0] == spec[0]) ?? "stars";
		card.value = int.Parse(spec.Substring(1));
		// These cards are never spawned, so OnStartClient never sets their networkId and it is
		// given here.
		card.networkId = networkId;
		return card;
	}

	private static Player NewBot()
	{
		Player bot = new GameObject("Bot").AddComponent<Player>();
		bot.isBot = true;
		return bot;
	}

	// A dealt game in PLAYING, with the seat's hand and the table (played by the seats before it) replaced.
	private static Scene Stage(int seat, string hand, string cardsOnTable)
	{
		Scene scene = Started();
		GameManager.instance.gameState = GameManager.GameState.PLAYING;
		Player[] seats = Seats(scene);
		foreach (Player p in seats)
		{
			// Only the hand and suit lists are emptied; all 52 cards stay registered in
			// GameManager, so Find still reaches them.
			new[] { p.cards, p.hearts, p.clubs, p.diamonds, p.spades }.ToList().ForEach(l => l.Clear());
		}
		foreach (string spec in hand.Split(' '))
		{
			Card card = Find(spec);
			card.playerNetworkId = seats[seat].networkId;
			seats[seat].DrawCard(card);
		}
		string[] played = cardsOnTable.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < played.Length; i++)
		{
			Card card = Find(played[i]);
			// The table's cards belong to the seats just before the given one, in order: with seat
			// 0 and two cards, (0+4-2+0)%4 = 2 and (0+4-2+1)%4 = 3.
			card.playerNetworkId = seats[(seat + 4 - played.Length + i) % 4].networkId;
			table.Add(card);
		}
		return scene;
	}

	[Fact]
	public void StartDealsThirteenEachAndOpensBetting()
	{
		Scene scene = Started();
		Player[] seats = Seats(scene);

		Assert.Equal(GameManager.GameState.BETTING, GameManager.instance.gameState);
		// Four distinct seats, with the last linking back to the human, close the ring.
		Assert.Equal(4, seats.Distinct().Count());
		Assert.Same(scene.human, seats[3].nextPlayer);
		Assert.All(seats, p => Assert.Equal(13, p.cards.Count));
		Assert.Equal(52, seats.SelectMany(p => p.cards).Select(c => c.frontTexture.name).Distinct().Count());
		// Suit index times 100 plus value orders by the suits array, then by value: clubs 5 is 105
		// and diamonds 2 is 202, and the hand must already be in that order.
		List<int> order = scene.human.cards.Select(c => System.Array.IndexOf(suits, c.type) * 100 + c.value).ToList();
		Assert.Equal(order.OrderBy(o => o), order);
		Assert.True(scene.ui.betScreenPrefab.activeSelf);
	}

	[Fact]
	public void BetsGoRoundThenPlayOpensAndABetOutOfTurnIsIgnored()
	{
		Scene scene = Playing();

		Assert.Equal(new[] { 3, 1, 1, 1 }, Seats(scene).Select(p => p.bet));
		Assert.Equal(GameManager.GameState.PLAYING, GameManager.instance.gameState);
		// A bet sent once play has opened leaves the human's bet at 3 and betsOnTable empty.
		scene.ui.betScreenPrefab.SendMessage("Bet", 5);
		Assert.Equal(3, scene.human.bet);
		Assert.Empty(GameManager.instance.betsOnTable);
	}

	[Fact]
	public void APlayedCardMovesFromTheHandToTheTable()
	{
		Scene scene = Playing();
		Card card = scene.human.cards[0];

		card.gameObject.SendMessage("OnMouseDown");

		Assert.Equal(new[] { card }, table);
		Assert.Equal(12, scene.human.cards.Count);
		Assert.DoesNotContain(card, scene.human.cards);
		Assert.Equal(-3f, card.transform.position.z);
		Assert.False(scene.human.GetComponent<PlayerMove>().needToMove);
	}

	[Fact]
	public void BotsFollowInTurnOneSecondApart()
	{
		Scene scene = Playing();
		PlayAny(scene);

		// Within 0.9 seconds of game time no bot has played yet; within the default 60 seconds the
		// three bots follow in seat order.
		Assert.False(scene.RunUntil(() => table.Count > 1, 0.9f));
		Assert.True(scene.RunUntil(() => table.Count == 4));
		Assert.Equal(Seats(scene).Select(p => p.networkId), table.Select(c => c.playerNetworkId));
	}

	[Fact]
	public void TheTrickWinnerScoresAndLeadsTheNextTrick()
	{
		Scene scene = Playing();
		PlayAny(scene);
		Assert.True(scene.RunUntil(() => table.Count == 4));

		// After the table clears, exactly one seat has won the trick, and the next trick's first
		// card, or the human owing a move if the human won, must come from that seat.
		Assert.True(scene.RunUntil(() => table.Count == 0));
		Player winner = Seats(scene).Single(p => p.winningTurnInRound == 1);
		Assert.Equal(1, Seats(scene).Sum(p => p.winningTurnInRound));
		Assert.True(scene.RunUntil(() => table.Count > 0 || scene.humanOwes));
		Assert.Equal(winner.networkId, table.Count > 0 ? table[0].playerNetworkId : scene.human.networkId);
	}

	[Fact]
	public void ARoundScoresEverySeatShowsTheAdAndDealsTheNextRoundOneSeatOn()
	{
		Scene scene = Playing();
		StringWriter output = Capture();
		// Thirteen tricks empty hands of thirteen cards and end the round.
		for (int trick = 0; trick < 13; trick++)
		{
			Assert.True(scene.RunUntil(() => scene.human.GetComponent<PlayerMove>().needToMove));
			PlayAny(scene);
		}

		Assert.True(scene.RunUntil(() => scene.human.GetComponent<PlayerBet>().needToBet));
		Assert.Contains("An ad is shown.", output.ToString());
		// Each seat holds one score entry, and it keeps that seat's bet from the round.
		Assert.Equal(new[] { 3, 1, 1, 1 }, Seats(scene).Select(p => p.scoresInGame.Single().bet));
		Assert.Equal(GameManager.GameState.BETTING, GameManager.instance.gameState);
		Assert.Equal(13, scene.human.cards.Count);
		scene.ui.betScreenPrefab.SendMessage("Bet", 2);
		Assert.True(scene.RunUntil(() => table.Count > 0));
		// The second round is led by the seat after the human, one seat on from the first round's
		// lead.
		Assert.Equal(scene.human.nextPlayer.networkId, table[0].playerNetworkId);
	}

	[Fact]
	public void TheScoreboardShowsEachSeatAndMarksTheOneThatOwes()
	{
		Scene scene = Playing();
		Engine.Frame();
		Text[] rows = { scene.ui.self, scene.ui.right, scene.ui.across, scene.ui.left };
		scene.human.scoresInGame.Add(new ScoreDetail { pointGain = 32 });
		Engine.Frame();

		// Each row shows tricks won over bet, then points, so the human's 32 gives "0/3 32"; green
		// marks the seat that owes a move and red the others.
		Assert.Equal(new[] { "0/3 32", "0/1 0", "0/1 0", "0/1 0" }, rows.Select(r => r.text));
		Assert.Equal(new[] { Color.green, Color.red, Color.red, Color.red }, rows.Select(r => r.color));
		PlayAny(scene);
		Engine.Frame();
		// Once the human has played, green moves to the right row, the next seat round the ring.
		Assert.Equal(new[] { Color.red, Color.green, Color.red, Color.red }, rows.Select(r => r.color));
	}

	[Fact]
	public void TheWheelStepsTheTimeScaleWithinItsBoundsAndQuittingResetsIt()
	{
		Scene scene = Scene.Load();
		Engine.Frame();
		void Wheel(float delta, int times)
		{
			for (int i = 0; i < times; i++)
			{
				Input.SetAxis("Mouse ScrollWheel", delta);
				Engine.Frame();
			}
		}

		// Twelve steps of 0.1 down from 1 would go below zero, so ending at 0.1 shows the lower
		// bound; twelve steps back up would pass 1, so ending at 1 shows the upper bound.
		Wheel(-0.1f, 12);
		Assert.Equal("Time Scale : 0.1", scene.timeScaleText.text);
		// fixedDeltaTime is expected to follow the scale, at 0.02 times timeScale.
		Assert.Equal(0.02f * Time.timeScale, Time.fixedDeltaTime);
		Wheel(0.1f, 12);
		Assert.Equal("Time Scale : 1", scene.timeScaleText.text);
		Wheel(-0.1f, 1);
		Assert.Equal("Time Scale : 0.9", scene.timeScaleText.text);
		scene.lobby.gameObject.SendMessage("ExitApplication");
		// Exiting is expected to put the time scale and fixedDeltaTime back to 1 and 0.02.
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(0.02f, Time.fixedDeltaTime);
	}

	[Fact]
	public void TheLobbySignsInAtStartAndExitEndsTheGame()
	{
		StringWriter output = Capture();
		Scene scene = Scene.Load();
		Engine.Frame();

		Assert.Contains("Signed in to Google Play Games.", output.ToString());
		Assert.True(PlayGamesPlatform.Instance.localUser.authenticated);
		scene.lobby.gameObject.SendMessage("ExitApplication");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void ABotTakingASeatSharesItsHand()
	{
		Player seat = NewBot();
		seat.bet = 2;
		seat.DrawCard(NewCard("h4", "1"));
		seat.DrawCard(NewCard("c9", "2"));
		Player bot = NewBot();

		bot.BotBehalf(seat);
		// The bot shares the seat's lists: removing h4 from the seat also leaves bot.cards and
		// bot.hearts without it, and scoresInGame is the same instance.
		seat.RemoveFromHand(seat.cards[0]);

		Assert.Equal(new[] { "c9" }, bot.cards.Select(Spec));
		Assert.Empty(bot.hearts);
		Assert.Equal(2, bot.bet);
		Assert.Same(seat.scoresInGame, bot.scoresInGame);
	}

	[Fact]
	public void ARemoteLogLineNamesThePlayer()
	{
		StringWriter output = Capture();

		NewBot().CmdLog("7", "hello");

		Assert.Contains("7: hello", output.ToString());
	}

	[Theory]
	[InlineData("c5 d3", "", "c5", true)] // leading: anything
	[InlineData("h4 h12", "h10", "h12", true)] // beats the table
	[InlineData("h4 h12", "h10", "h4", false)] // could beat it
	[InlineData("h4 h9", "h10", "h4", true)] // cannot beat it
	[InlineData("h4 c5", "h10", "c5", false)] // must follow suit
	[InlineData("c5 d3", "h10", "c5", true)] // void, no spades: anything
	[InlineData("c5 s3 s9", "h10 s7", "c5", false)] // void with spades: must trump
	[InlineData("c5 s3 s9", "h10 s7", "s3", false)] // could over-trump
	[InlineData("c5 s3 s9", "h10 s7", "s9", true)] // over-trumps
	[InlineData("c5 s3", "h10 s7", "s3", true)] // cannot over-trump
	public void TheServerChecksAMoveAgainstTheRules(string hand, string cardsOnTable, string play, bool accepted)
	{
		// Seat 0 is the human; Stage skips betting, so the move is marked as owed by hand before
		// the click.
		Scene scene = Stage(0, hand, cardsOnTable);
		scene.human.GetComponent<PlayerMove>().needToMove = true;
		Card card = Find(play);

		card.gameObject.SendMessage("OnMouseDown");

		Assert.Equal(accepted, table.Contains(card));
		Assert.Equal(!accepted, scene.human.cards.Contains(card));
		Assert.Equal(!accepted, scene.human.GetComponent<PlayerMove>().needToMove);
	}

	[Theory]
	[InlineData("c7 d3", "", "c7")] // leads its first card
	[InlineData("h4 h11 h12", "h5 h10", "h11")] // the lowest that beats the table
	[InlineData("h4 h8", "h5 h10", "h4")] // none beats it: the lowest
	[InlineData("h4 h8 h12", "h5 s2", "h4")] // a spade on a non-spade lead: the lowest
	[InlineData("c3 s4 s9", "h5", "s4")] // void: the lowest spade
	[InlineData("c7 d3", "h5", "d3")] // void, no spades: the lowest card
	public void ABotChoosesItsCardByItsRules(string hand, string cardsOnTable, string expected)
	{
		// Seat 1 is the first bot; once it owes a move its bot logic must play within 2 seconds of
		// game time.
		Scene scene = Stage(1, hand, cardsOnTable);
		int before = table.Count;
		scene.human.nextPlayer.GetComponent<PlayerMove>().needToMove = true;

		Assert.True(scene.RunUntil(() => table.Count > before, 2f));
		Assert.Equal(expected, Spec(table.Last()));
	}

	[Theory]
	[InlineData("h5 h10 s2 h12", 2)] // any spade beats the led suit
	[InlineData("h5 h10 c14 h12", 3)] // an off-suit ace loses to the led suit
	public void TheTrickGoesToTheHighestSpadeElseTheHighestOfTheLedSuit(string cardsOnTable, int winner)
	{
		// With seat 0 and four table cards, (0+4-4+i)%4 = i, so a card's index in cardsOnTable is
		// its seat and winner names that seat.
		Scene scene = Stage(0, "d2", cardsOnTable);

		// Called with empty strings, FinishMove must return true on a full table, and the winner
		// is scored by the time the table clears.
		Assert.True(Server.instance.GetComponent<ServerFinishMove>().FinishMove("", ""));
		Assert.True(scene.RunUntil(() => table.Count == 0));
		Assert.Equal(Enumerable.Range(0, 4).Select(i => i == winner ? 1 : 0), Seats(scene).Select(p => p.winningTurnInRound));
	}

	[Theory]
	[InlineData(5, 2, 32)] // bid made: ten a bid trick, one a bag
	[InlineData(1, 0, -30)] // bid missed: minus ten a bid trick
	public void ARoundScoresTheBid(int tricks, int bag, int pointGain)
	{
		Scene scene = Started();
		scene.human.bet = 3;

		// With a bet of 3, five tricks give 3*10 + 2 bags = 32, and one trick gives -3*10 = -30.
		Server.instance.GetComponent<ServerFinishMove>().RpcPlayerPoint(scene.human.networkId, tricks);

		ScoreDetail detail = scene.human.scoresInGame.Single();
		Assert.Equal((3, bag, pointGain), (detail.bet, detail.bag, detail.pointGain));
		// Scoring a round sets the tricks won back to zero.
		Assert.Equal(0, scene.human.winningTurnInRound);
	}

	[Fact]
	public void DrawnCardsAreSortedBySuitThenValueAndAnUnknownSuitIsDropped()
	{
		Player bot = NewBot();
		foreach (string spec in new[] { "s3", "h9", "x7", "h2", "d5", "h5" })
		{
			bot.DrawCard(NewCard(spec, spec));
		}

		// Suits follow the hearts, clubs, diamonds, spades order, values rise within a suit, and
		// x7 is gone.
		Assert.Equal(new[] { "h2", "h5", "h9", "d5", "s3" }, bot.cards.Select(Spec));
	}

	[Fact]
	public void RemovingACardTakesItFromTheHandAndItsSuitOnly()
	{
		Player bot = NewBot();
		bot.DrawCard(NewCard("h2", "1"));
		bot.DrawCard(NewCard("h5", "2"));
		bot.DrawCard(NewCard("c3", "3"));

		// A separate Card object with h5's networkId and spec still removes h5, while a card not
		// in the hand changes nothing.
		bot.RemoveFromHand(NewCard("h5", "2"));
		bot.RemoveFromHand(NewCard("h9", "4"));

		Assert.Equal(new[] { "h2", "c3" }, bot.cards.Select(Spec));
		Assert.Equal(new[] { "h2" }, bot.hearts.Select(Spec));
	}

	[Fact]
	public void ShuffleGivesAPermutation()
	{
		List<int> deck = Enumerable.Range(0, 52).ToList();

		List<int> shuffled = new GameObject("Server").AddComponent<ServerDeal>().Shuffle(deck.ToList());

		// Sorting the result gives back 0 to 51, so no card is lost or doubled.
		Assert.Equal(deck, shuffled.OrderBy(i => i));
	}
}
