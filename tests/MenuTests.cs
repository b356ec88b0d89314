/*
 * Exercises the main menu and the single-player setup in-process through Game. It types into the
 * numbered text fields, clicks buttons by their captions, and checks the GUImenu, FightCompletion
 * and Engine statics as well as the controls drawn each frame.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void StartShowsTheMainMenuAndQuitEnds()
	{
		var game = new Game();
		foreach (string button in new[] { "Play", "Instructions", "Settings", "Multiplayer", "Quit" })
			Assert.True(Game.Shows("Button: " + button), button);
		// Do returns false once the shell stops running, which Quit causes, and Engine.quit
		// records the quit.
		Assert.False(game.Do("click Quit"));
		Assert.True(Engine.quit);
	}

	[Fact]
	public void InstructionsAndReturn()
	{
		var game = new Game();
		game.Do("click Instructions");
		Assert.Contains(GUI.drawn, c => c.kind == "Box" && c.text.StartsWith("To play the game the two different markers"));
		game.Do("click Return");
		Assert.True(Game.Shows("Button: Instructions"));
	}

	[Fact]
	public void SettingsChooseACharacterAndConfirmAName()
	{
		var game = new Game();
		// Opening Settings must add no " Error: " lines to the engine log.
		Assert.Empty(game.ErrorsFrom("click Settings"));
		game.Do("type 1 abcdefghijklmnopqrst", "click Choose Lion Character");
		// The 20-letter name is cut to its first 15 characters, and that shortened form is what
		// Confirm later stores.
		Assert.True(Game.Shows("TextField: abcdefghijklmno"));
		Assert.True(Game.Shows("Label: Selected Character: Lion"));
		Assert.Equal("lion skin", GUImenu.currentskin.name);
		Assert.Equal("lion sky", RenderSettings.skybox.name);
		Transform spin = GameObject.FindWithTag("lion").transform.Find("spinlion model");
		Vector3 before = spin.position;
		// After half a second the preview model's height has changed, which shows the model is
		// moving.
		Game.Run(0.5f);
		Assert.NotEqual(before.y, spin.position.y);
		game.Do("click Choose Cyborg Character");
		// A tenth of a second after choosing Cyborg, the lion-tagged model is gone and a
		// Cyborg-tagged one is present.
		Game.Run(0.1f);
		Assert.False(GameObject.FindWithTag("lion"));
		Assert.True(GameObject.FindWithTag("Cyborg"));
		game.Do("click Confirm name + selection");
		Assert.Equal("abcdefghijklmno", GUImenu.confirmedUserName);
		Assert.True(Game.Shows("Button: Confirm amount"));
	}

	[Fact]
	public void ConfirmWithoutANameOrACharacterSaysSo()
	{
		var game = new Game();
		// "type 1 " with nothing after it leaves the name field empty, which brings up both
		// refusal labels.
		game.Do("click Settings", "type 1 ", "click Confirm name + selection");
		Assert.True(Game.Shows("Label: Enter vailid username"));
		Assert.True(Game.Shows("Label: Username or character not set, please try again"));
		// A name on its own is still refused while no character has been chosen.
		game.Do("type 1 Bob", "click Confirm name + selection");
		Assert.True(Game.Shows("Label: Username or character not set, please try again"));
		game.Do("click Return");
		Assert.True(Game.Shows("Button: Quit"));
	}

	[Fact]
	public void SinglePlayerSetupPlaysAndGoesBack()
	{
		var game = new Game();
		game.ToSetup("Bob");
		// Sets three rounds and two wagers and fills only the first wager. After clicking "W 1"
		// the first wager is for the winner, and the second, still holding the "Insert Wager"
		// text, is for the loser.
		game.Do("type 1 3", "type 2 2", "click Confirm amount", "type 3 sings", "click W 1");
		Assert.Equal(new[] { "sings", "Insert Wager" }, FightCompletion.wagers);
		Assert.Equal(new[] { "winner", "loser" }, FightCompletion.wagersPerson);
		Assert.True(Game.Shows("Button: [W]"));
		game.Do("click Back");
		Assert.True(Game.Shows("Button: Return"));
		// Going back and confirming again keeps the setup: Play game loads level 1 with 3 rounds
		// and a three-slot winners array.
		game.Do("click Confirm name + selection", "click Play game");
		Assert.Equal(1, Engine.loadedLevel);
		Assert.Equal(3, FightCompletion.totalRounds);
		Assert.Equal(3, FightCompletion.winners.Length);
	}

	/// <summary>
	/// Each row gives what is typed into the rounds field and the wagers field and what each field
	/// must then show. The shown wagers figure must equal the number of wager entries that Confirm
	/// amount creates.
	/// </summary>
	[Theory]
	[InlineData("9", "5", "12", "7")]
	[InlineData("a2", "2", "x", "0")]
	[InlineData(" ", "", "8", "8")]
	public void RoundsAndWagersFieldsTakeDigitsOnly(string rounds, string shownRounds, string wagers, string shownWagers)
	{
		var game = new Game();
		game.ToSetup("Bob");
		game.Do("type 1 " + rounds, "type 2 " + wagers);
		Assert.Equal(new[] { "TextField: " + shownRounds, "TextField: " + shownWagers }, GUI.drawn.FindAll(c => c.kind == "TextField").ConvertAll(c => c.ToString()));
		game.Do("click Confirm amount");
		Assert.Equal(int.Parse(shownWagers), FightCompletion.wagers.Count);
	}
}
