/*
 * Drives single-player fights in-process through Game and checks them by reading Stats health,
 * fighter positions, the FightCompletion statics, Engine.loadedLevel and the GUI.drawn list. Fight
 * sets up a named Lion player with the given rounds and one wager, then reports both markers as
 * seen so Bob and Enemy appear under their image targets. Each test then holds movement buttons,
 * clicks attacks and steps time with Game.Run. Tests that check exact positions or health first
 * clear EnemyAI.gameBegan, so the enemy's own actions do not change the figures.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FightTests
{
	/// <summary>
	/// The two see commands report both image markers as tracked. That is what places Bob and Enemy
	/// in the scene, and the tests below look them up by those names.
	/// </summary>
	static Game Fight(int rounds)
	{
		var game = new Game();
		game.StartFight("Bob", rounds, "sings");
		game.Do("see imagePlayer", "see imageEnemy");
		return game;
	}

	/// <summary>Punches, where the button is drawn, until done.</summary>
	static void PunchUntil(Game game, System.Func<bool> done)
	{
		// The 200 steps of half a second each cap the loop at 100 seconds of game time, and the
		// final assert fails the test if done never turned true. A punch is clicked only while its
		// button is drawn, because Game.Do fails on a command that names a control that is not on
		// screen.
		for (int i = 0; i < 200 && !done(); i++)
		{
			if (Game.Shows("Button: Left punch"))
				game.Do("click Left punch");
			Game.Run(0.5f);
		}
		Assert.True(done());
	}

	[Fact]
	public void MarkersSpawnTheFightersWhoFightUntilTheResults()
	{
		var game = Fight(2);
		GameObject bob = GameObject.Find("Bob"), enemy = GameObject.Find("Enemy");
		Assert.Equal("ImageTargetPlayer", bob.transform.root.name);
		Assert.Equal("ImageTargetEnemy", enemy.transform.root.name);
		Assert.True(Game.Shows("Label: Bob") && Game.Shows("Label: Enemy") && Game.Shows("Box: Bob") && Game.Shows("Box: Enemy"));
		Assert.True(GUI.drawn.Find(c => c.ToString() == "Box: Bob").rect.y > Screen.height / 2, "the camera looks down on the fighters, so their names stand low");
		float x = bob.transform.position.x;
		game.Do("hold Towards 1");
		Assert.True(bob.transform.position.x > x + 100);
		// Starts at 200, the full health seen elsewhere in these tests. Keeping the running
		// minimum still counts a hit after the round's end has put health back to 200.
		float lowest = 200;
		PunchUntil(game, () => { lowest = Lowest(lowest, bob); return Engine.loadedLevel == 2; });
		Assert.True(lowest < 200, "the enemy never hit back");
		Assert.Equal(2, FightCompletion.roundNumber);
		Assert.All(FightCompletion.winners, w => Assert.Contains(w, new[] { "Bob", "Enemy" }));
	}

	/// <summary>
	/// A destroyed fighter tests false through Unity's object-to-bool conversion, so the earlier
	/// minimum is kept instead of reading Stats from it.
	/// </summary>
	static float Lowest(float lowest, GameObject fighter)
	{
		return fighter ? System.Math.Min(lowest, fighter.GetComponent<Stats>().actualHealth) : lowest;
	}

	[Fact]
	public void APunchThatLandsPlaysTheHitAndEndsTheRound()
	{
		var game = Fight(2);
		game.Do("hold Towards 2");
		var enemy = Game.Get<Stats>("Enemy");
		// At 10 health a single landed punch, which deals 10 as the fist test shows, ends the
		// round.
		enemy.actualHealth = 10;
		PunchUntil(game, () => FightCompletion.roundNumber == 1);
		Assert.Equal("Bob", FightCompletion.winners[0]);
		// After the round both fighters are back at 200 health and at x = -300 and 300, so the
		// round's end resets the fight.
		Assert.Equal(200, enemy.actualHealth);
		Assert.Equal(200, Game.Get<Stats>("Bob").actualHealth);
		Assert.Equal(-300, GameObject.Find("Bob").transform.position.x, 1);
		Assert.Equal(300, GameObject.Find("Enemy").transform.position.x, 1);
		Assert.True(Game.Shows("Box: The winner of the round is: Bob"));
		Assert.False(Game.Shows("Button: Left punch"));
		// The winner box is gone within 3.1 seconds and the punch button returns. With two rounds
		// set, play stays on level 1 instead of moving on to the results.
		Game.Run(3.1f);
		Assert.False(Game.Shows("Box: The winner of the round is: Bob"));
		Assert.True(Game.Shows("Button: Left punch"));
		Assert.Equal(1, Engine.loadedLevel);
	}

	[Fact]
	public void TowardsAndAwayStopAtTheRangeAndBeforeTheEnemy()
	{
		var game = Fight(1);
		game.Do("wait 1.2");
		GameObject bob = GameObject.Find("Bob"), enemy = GameObject.Find("Enemy");
		enemy.GetComponent<EnemyAI>().gameBegan = false;
		// With the enemy idle, holding Towards stops Bob between x = 99 and 105, and holding Away
		// stops him between -705 and -699, rather than letting him walk on.
		game.Do("hold Towards 6");
		Assert.InRange(bob.transform.position.x, 99, 105);
		game.Do("hold Away 9");
		Assert.InRange(bob.transform.position.x, -705, -699);
		// With the enemy placed at -550, just right of Bob near -700, Towards must stop Bob 20 to
		// 60 units short of the enemy instead of walking through it.
		enemy.transform.position = new Vector3(-550, 0, 0);
		game.Do("hold Towards 3");
		Assert.InRange(enemy.transform.position.x - bob.transform.position.x, 20, 60);
	}

	[Fact]
	public void AFistPlaysTheOpponentsHitReactionAndDealsDamage()
	{
		var game = Fight(1);
		game.Do("hold Towards 4");
		var enemy = GameObject.Find("Enemy");
		enemy.GetComponent<EnemyAI>().gameBegan = false;
		game.Do("click Left punch");
		bool reacted = false;
		// Steps a single frame at a time for 15 frames and ORs the results, so a short
		// hit-reaction clip is caught at any point while it plays.
		for (int i = 0; i < 15; i++, Game.Run(Game.FrameTime))
			reacted |= enemy.animation.IsPlaying("Hit reaction 1");
		Assert.True(reacted);
		// One left punch takes 10 off the starting 200.
		Assert.Equal(190, enemy.GetComponent<Stats>().actualHealth);
	}

	[Fact]
	public void StrongAttacksUnlockAfterThreePunches()
	{
		var game = Fight(1);
		game.Do("hold Towards 4");
		GameObject.Find("Enemy").GetComponent<EnemyAI>().gameBegan = false;
		for (int left = 3; left > 0; left--)
		{
			// The button's counter reads 3, 2 and then 1, one less for each punch clicked.
			Assert.True(Game.Shows("Button: Available in " + left));
			game.Do("click Left punch");
			Game.Run(0.6f);
		}
		Assert.True(Game.Shows("Button: Left strong"));
		Assert.True(Game.Shows("Button: Available in 3"));
		float health = Game.Get<Stats>("Enemy").actualHealth;
		game.Do("click Left strong");
		Game.Run(0.6f);
		// A strong attack deals 20, twice a punch. Afterwards two buttons read "Available in 3"
		// again and the strong button is gone.
		Assert.Equal(health - 20, Game.Get<Stats>("Enemy").actualHealth);
		Assert.Equal(2, GUI.drawn.Count(c => c.ToString() == "Button: Available in 3"));
		Assert.False(Game.Shows("Button: Left strong"));
	}

	[Fact]
	public void ALostMarkerHidesItsFighterAndSendsTheEnemyHome()
	{
		var game = Fight(1);
		GameObject bob = GameObject.Find("Bob"), enemy = GameObject.Find("Enemy");
		Game.Run(3);
		float near = enemy.transform.position.x;
		// After three seconds the enemy has moved left of x = 200, closer than its start at 300.
		Assert.True(near < 200);
		// Losing the player marker hides Bob's renderer and the movement buttons, and the enemy
		// moves back to the right. Seeing the marker again brings both back.
		game.Do("lose imagePlayer");
		Assert.False(bob.renderer.enabled);
		Assert.False(Game.Shows("RepeatButton: Towards"));
		Game.Run(1);
		Assert.True(enemy.transform.position.x > near);
		game.Do("see imagePlayer");
		Assert.True(bob.renderer.enabled);
		Assert.True(Game.Shows("RepeatButton: Towards"));
	}

	[Fact]
	public void BackReturnsToTheMenuAndANewFightStartsAtRoundOne()
	{
		var game = Fight(2);
		// Setting roundNumber to 1 lets the test see Back reset it to 0 while it loads level 0.
		FightCompletion.roundNumber = 1;
		game.Do("click Back");
		Assert.Equal(0, Engine.loadedLevel);
		Assert.Equal(0, FightCompletion.roundNumber);
		Assert.True(Game.Shows("Button: Play"));
	}

	[Fact]
	public void TheCameraIsAskedToFocusEveryFiveSeconds()
	{
		Fight(1);
		// Counting from the current total ignores any requests made during setup. 10.1 seconds
		// covers two five-second periods but not a third.
		int asked = CameraDevice.Instance.focusRequests;
		Game.Run(10.1f);
		Assert.Equal(asked + 2, CameraDevice.Instance.focusRequests);
		Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_TRIGGERAUTO, CameraDevice.Instance.focusMode);
	}
}
