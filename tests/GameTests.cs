using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays on the scene that the console host builds, at full speed.
public class GameTests
{
	/// <summary>
	/// xUnit makes a new instance for each test, so every Fact gets its own Build, which first
	/// empties the engine through Engine.Reset.
	/// </summary>
	readonly Host host = Host.Build();
	dealer d => host.dealer;
	anim a => host.anim;

	static void Run(double seconds)
	{
		// The 1e-6 slack keeps rounding in the summed frame times from adding one more frame than
		// the seconds asked for.
		for (var end = Engine.time + seconds - 1e-6; Engine.time < end;)
			Engine.Frame();
	}

	void Start(int count = 1000)
	{
		// The default of 1000 cards keeps both sides far from zero, so no test ends its game by
		// accident.
		d.cardCountSlider.value = d.AIcardCountSlider.value = count;
		d.StartGame();
		Engine.Frame();
	}

	/// <summary>
	/// Throws if the text is not a whole number.
	/// </summary>
	static int Score(Text text) => int.Parse(text.text);

	// How many of a fruit the two cards on top show, read from their names.
	int Shows(string fruit) => new[] { host.Top(d.left), host.Top(d.right) }.Where(n => n.StartsWith(fruit + " ")).Sum(n => int.Parse(n.Split(' ')[1]));
	/// <summary>
	/// True when one fruit adds up to exactly five over both top cards, for example "apple 2"
	/// beside "apple 3".
	/// </summary>
	bool ShowsFive() => new[] { "apple", "watermelon", "banana" }.Any(f => Shows(f) == 5);

	void DealUntil(bool five)
	{
		// Deals at most 100 times, then asserts the state it wanted, so a test that never reaches
		// it fails instead of looping.
		for (int i = 0; i < 100 && ShowsFive() != five; i++)
		{
			d.getCards();
			Engine.Frame();
		}
		Assert.Equal(five, ShowsFive());
	}

	[Fact]
	public void StartDealsAndCountsTheFirstPair()
	{
		Start(7);
		Assert.False(d.welcomePanel.activeSelf);
		Assert.Equal("7", d.leftScore.text);
		Assert.Equal("7", d.rightScore.text);
		Assert.NotEqual("-", host.Top(d.left));
		Assert.NotEqual("-", host.Top(d.right));
		Assert.Equal((Shows("apple"), Shows("watermelon"), Shows("banana")), (d.appleCount, d.waterMelonCount, d.bananaCount));
	}

	[Fact]
	public void APairIsDealtEveryThreeSeconds()
	{
		Start();
		var old = Engine.Objects.Where(o => o.GetComponent<card>() != null && o.activeSelf).ToList();
		// No deal has come by 2.9 s; 0.06 s more passes the 3 s mark, and each side pays one card.
		Run(2.9);
		Assert.Equal("1000", d.leftScore.text);
		Run(0.06);
		Assert.Equal("999", d.leftScore.text);
		Assert.Equal("999", d.rightScore.text);
		var dealt = Engine.Objects.Where(o => o.GetComponent<card>() != null && o.activeSelf).Except(old).ToList();
		Assert.Equal(2, dealt.Count);
		// New cards must sort above the old ones to draw on top. The old cards are still in the
		// scene on the deal's frame and are gone one frame later.
		Assert.All(dealt, o => Assert.True(o.GetComponent<SpriteRenderer>().sortingOrder > old[0].GetComponent<SpriteRenderer>().sortingOrder));
		Assert.Subset(Engine.Objects.ToHashSet(), old.ToHashSet());
		Engine.Frame();
		Assert.Empty(Engine.Objects.Intersect(old));
	}

	[Fact]
	public void ABellWinsACardOnFiveAndLosesOneWithout()
	{
		Start();
		// Each row gives the bell, whether five must show, the change to the left score and the
		// mark that must appear. The right score always moves by the opposite amount.
		foreach (var (bell, five, left, mark) in new (Action, bool, int, GameObject)[] {
			(d.LeftBell, true, 1, d.leftGetCard), (d.LeftBell, false, -1, d.leftLoseCard),
			(d.RightBell, true, -1, d.rightGetCard), (d.RightBell, false, 1, d.rightLoseCard) })
		{
			DealUntil(five);
			int leftBefore = Score(d.leftScore), rightBefore = Score(d.rightScore);
			bell();
			Engine.Frame();
			Assert.Equal(leftBefore + left, Score(d.leftScore));
			Assert.Equal(rightBefore - left, Score(d.rightScore));
			Assert.True(mark.activeSelf);
		}
	}

	[Fact]
	public void TheComputerRingsOnFiveAfterItsDelay()
	{
		d.openAI();
		Start();
		DealUntil(true);
		int right = Score(d.rightScore);
		Assert.Equal("AI牌数1000", d.AIcardCount.text);
		Assert.Equal("AI点数70", d.AIStrength.text);
		// With strength 70, the computer has not rung by 0.9 s after five shows and has rung by
		// 1.1 s.
		Run(0.9);
		Assert.Equal(right, Score(d.rightScore));
		Run(0.2);
		Assert.Equal(right + 1, Score(d.rightScore));
		Assert.True(d.rightGetCard.activeSelf);
	}

	[Fact]
	public void ASideAtZeroEndsTheGameAndTheOverPanelOpensASecondLater()
	{
		Start(1);
		bool five = ShowsFive();
		d.LeftBell();
		Engine.Frame();
		// With one card each, the left bell ends the game. On five the left side wins, and without
		// five it loses.
		Assert.Equal((five, !five, five, !five), (d.leftWin.activeSelf, d.leftLose.activeSelf, d.rightLose.activeSelf, d.rightWin.activeSelf));
		Assert.False(d.isPlay);
		Run(0.9);
		Assert.False(host.Shown(d.overPanel));
		Run(0.2);
		Assert.True(host.Shown(d.overPanel));

		Start(1);
		// After a second start with one card each, the deal at 3 s takes both sides to zero, and
		// both win marks show.
		Run(3);
		Assert.True(d.leftWin.activeSelf && d.rightWin.activeSelf);
		Assert.False(d.leftLose.activeSelf || d.rightLose.activeSelf);
	}

	[Fact]
	public void WithoutAnimalsNoAnimalCardIsDealt()
	{
		d.openAnimalCards(false);
		Start();
		for (int i = 0; i < 200; i++)
			d.getCards();
		// Build makes prefabs 19 and up the animal cards.
		var animals = d.Cards.Skip(19).Select(c => c.name).ToList();
		Assert.DoesNotContain(Engine.Objects, o => o.activeSelf && animals.Contains(o.name));
	}

	[Fact]
	public void AColourButtonColoursTheCameraAndTheNextStartRestoresIt()
	{
		foreach (var (button, colour) in new (Action, Color)[] { (d.pinkColor, d.pink), (d.blueColor, d.blue), (d.whiteColor, d.white), (d.yellowColor, d.yellow) })
		{
			button();
			Assert.Equal(colour, d.mainCam.backgroundColor);
			// A rebuilt scene starts with the colour just chosen, so the choice outlives the
			// scene.
			Assert.Equal(colour, Host.Build().dealer.mainCam.backgroundColor);
		}
	}

	[Fact]
	public void EachPanelOpensAndCloses()
	{
		a.scrollbar.value = 0;
		foreach (var (open, close, panel) in new (Action, Action, GameObject)[] {
			(a.openPanel, a.closePanel, a.settingPanel), (a.descriptrion, a.closeDescription, a.descriptionPanel),
			(a.openAppSettingPanel, a.closeAppSettingPanel, a.appSettingPanel), (a.openBugFeedBackPanel, a.closeBugFeedBackPanel, a.bugFeedBackPanel),
			(a.openAIsettingPanel, a.closeAIsettingPanel, a.AIsettingPanel), (a.openGamePanel, a.closeGamePanel, a.gamePanel) })
		{
			open();
			Assert.True(host.Shown(panel));
			close();
			Assert.False(host.Shown(panel));
		}
		// The scrollbar started at 0, so something in the open and close calls set it to 1.
		Assert.Equal(1, a.scrollbar.value);
		a.InputField.text = "bug";
		a.clear();
		Assert.Equal("", a.InputField.text);
		a.end();
		Assert.False(a.gameObject.activeSelf);
	}

	[Fact]
	public void PauseStopsTheDealsBackLeavesAndRetryReopensTheSettings()
	{
		Start();
		a.openGamePanel();
		a.openPausePanel();
		Run(6);
		Assert.Equal("1000", d.leftScore.text);
		Assert.Equal("-", host.Top(d.left));
		a.back();
		// After back, the welcome panel is the only panel shown.
		Assert.Equal(new[] { a.welcomePanel }, host.Panels.Where(host.Shown));
		foreach (var computer in new[] { false, true })
		{
			d.isPVE = computer;
			a.closePanel();
			a.closeAIsettingPanel();
			a.retry();
			// retry opens the AI settings when isPVE is set and the player settings when it is
			// not.
			Assert.Equal((!computer, computer), (host.Shown(a.settingPanel), host.Shown(a.AIsettingPanel)));
		}
	}

	[Fact]
	public void FeedbackReachesAListenerAndAnEmptyTextIsNotSent()
	{
		// A name, not an address, so the connect waits for a lookup and is still going when send comes.
		host.network.ipadr = "localhost";
		// Each pass accepts its own connection on loopback port 8888. finally frees the port even
		// when an assertion fails.
		var listener = new TcpListener(IPAddress.Loopback, 8888);
		listener.Start();
		try
		{
			foreach (var text in new[] { "坏了 bug", "" })
			{
				host.network.connection();
				host.network.send(text);
				using var server = listener.AcceptSocket();
				var buffer = new byte[256];
				server.ReceiveTimeout = 500;
				if (text == "")
					Assert.False(server.Poll(300_000, SelectMode.SelectRead));
				else
					Assert.Equal(text, System.Text.Encoding.UTF8.GetString(buffer, 0, server.Receive(buffer)));
			}
		}
		finally
		{
			listener.Stop();
		}
	}

	[Fact]
	public void ThePointerFollowerStandsUnderThePointer()
	{
		Input.mousePosition = new(700, 450, 0);
		Engine.Frame();
		var at = host.mouse.transform.position;
		// On the 800 by 600 screen with orthographic size 5, one pixel is 10/600 of a unit. So x =
		// (700 − 400)/60 = 5 and y = (450 − 300)/60 = 2.5; z must be 0.
		Assert.Equal((5, 2.5, 0), (Math.Round(at.x, 3), Math.Round(at.y, 3), Math.Round(at.z, 3)));
	}

	[Fact]
	public void TheStartAdShowsAndQuitRaisesQuitting()
	{
		// Build woke the scripts, and the start ad was logged then.
		Assert.Contains("ad: start", Engine.TakeLog());
		bool quit = false;
		Action onQuit = () => quit = true;
		Application.quitting += onQuit;
		d.quit();
		// The handler is removed because the event is static and would otherwise stay attached in
		// later tests.
		Application.quitting -= onQuit;
		Assert.True(quit);
	}

	// The mends of src/dealer.cs: each bell clears the totals; the computer's wrong press rolls, only in play.
	[Fact]
	public void ARingAfterACorrectOneLosesOnAPairWithoutFive()
	{
		Start();
		for (int round = 0; round < 20; round++)
		{
			DealUntil(true);
			// Rings left until no five shows, so the right bell then lands on a pair without five
			// and must cost a card.
			while (ShowsFive())
			{
				d.LeftBell();
				Engine.Frame();
			}
			int right = Score(d.rightScore);
			d.RightBell();
			Engine.Frame();
			Assert.Equal(right - 1, Score(d.rightScore));
		}
	}

	[Fact]
	public void TheComputerRingsWronglyInPlayAndNeverWhilePaused()
	{
		d.openAI();
		Start();
		// Frames run until the computer's wrong press shows its lose mark, within 20000 frames.
		for (int i = 0; i < 20000 && !d.rightLoseCard.activeSelf; i++)
			Engine.Frame();
		Assert.True(d.rightLoseCard.activeSelf);
		do
		{
			d.LeftBell();
			Engine.Frame();
		}
		while (ShowsFive());
		Run(1.5);
		a.openPausePanel();
		int right = Score(d.rightScore);
		d.rightLoseCard.SetActive(false);
		// Paused for 200 s, the computer never rings: the score stays and the mark stays hidden.
		Run(200);
		Assert.Equal(right, Score(d.rightScore));
		Assert.False(d.rightLoseCard.activeSelf);
	}
}
