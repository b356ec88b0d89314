/*
 * Opens the results level, level 2, directly after setting the FightCompletion statics and user
 * name that a fight would leave behind. It then checks the drawn summary and what the Retry and
 * Home buttons load.
 */
using UnityEngine;
using Xunit;

public class ResultsTests
{
	static Game Results(string[] winners, string[] wagers, string[] persons)
	{
		// Game's constructor clears the statics first, so the rounds, winners and wagers set here
		// are the only ones present. "Bob" is the name the summary uses for the player.
		var game = new Game();
		GUImenu.confirmedUserName = "Bob";
		FightCompletion.totalRounds = winners.Length;
		FightCompletion.winners = winners;
		FightCompletion.wagers.AddRange(wagers);
		FightCompletion.wagersPerson.AddRange(persons);
		Engine.Start(2);
		Game.Run(0.1f);
		return game;
	}

	[Fact]
	public void ResultsShowTheWinnerRoundsAndWagersThenRetry()
	{
		var game = Results(new[] { "Bob", "Enemy", "Bob" }, new[] { "sings", "cooks" }, new[] { "winner", "loser" });
		Assert.True(Game.Shows("Box: Winner: Bob with 2 win(s)"));
		Assert.True(Game.Shows("Box: Round 1: Bob") && Game.Shows("Box: Round 2: Enemy") && Game.Shows("Box: Round 3: Bob"));
		Assert.True(Game.Shows("Box: 1. Bob does sings"));
		Assert.True(Game.Shows("Box: 2. Enemy does cooks"));
		game.Do("click Retry");
		Assert.Equal(1, Engine.loadedLevel);
		// Retry reloads level 1 with round 0 and an empty winners array of the same length, 3.
		Assert.Equal(0, FightCompletion.roundNumber);
		Assert.Equal(new string[3], FightCompletion.winners);
	}

	[Fact]
	public void HomeReturnsToTheMenuWithoutAFighter()
	{
		var game = Results(new[] { "Bob" }, new string[0], new string[0]);
		game.Do("click Home");
		Assert.Equal(0, Engine.loadedLevel);
		Assert.Null(GUImenu.selectedPlayableCharacter);
	}

	[Theory]
	[InlineData("Bob", "Enemy", "Draw", "Everyone", 1)]
	[InlineData("Enemy", "Enemy", "Enemy", "Bob", 2)]
	public void WinsAreCountedAndTheWagerGoesToTheWinnerOrTheLoser(string first, string second, string winner, string loser, int wins)
	{
		Results(new[] { first, second }, new[] { "sings", "cooks" }, new[] { "winner", "loser" });
		Assert.True(Game.Shows("Box: Winner: " + winner + " with " + wins + " win(s)"));
		Assert.True(Game.Shows("Box: 1. " + winner + " does sings"));
		Assert.True(Game.Shows("Box: 2. " + loser + " does cooks"));
	}
}
