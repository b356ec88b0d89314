/*
 * Loads two scenes directly: the older "Menu" scene, and the "EnemyController" scene with heroes
 * named Alien, Robot and Marine plus an enemy. Enemy() places the heroes on the x axis at chosen
 * positions, clears the enemy's target and moves the enemy to the origin, so each test controls
 * which heroes are near it.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SceneTests
{
	[Fact]
	public void OlderMenuPlaysWithItsNameAndFighter()
	{
		var game = new Game("Menu");
		game.Do("click Play");
		Assert.True(Game.Shows("Label: Please enter a username and select a character to play as"));
		game.Do("type 1 Ann Lee Smith Jones", "click Confirm name + selection");
		// The older menu keeps only the first 10 characters of the name.
		Assert.True(Game.Shows("Label: Username changed to Ann Lee Sm"));
		game.Do("click Confirm name + selection");
		Assert.True(Game.Shows("Label: Please select a character to play as"));
		Assert.Equal("Ann Lee Sm", GUImenu.confirmedUserName);
		game.Do("click Lion", "click Confirm name + selection", "see imagePlayer", "see imageEnemy");
		Assert.Equal(1, Engine.loadedLevel);
		// The player's fighter takes the user name as its object name, and OriginalGameObjectName
		// still holds "Lion".
		Assert.Equal("Lion", Game.Get<OriginalGameObjectName>("Ann Lee Sm").originalName);
		Assert.True(GameObject.Find("Enemy"));
	}

	[Fact]
	public void OlderMenuQuits()
	{
		Assert.False(new Game("Menu").Do("click Quit"));
	}

	static EnemyController Enemy(float alien, float robot, float marine)
	{
		new Game("EnemyController");
		GameObject.Find("Alien").transform.position = new Vector3(alien, 0, 0);
		GameObject.Find("Robot").transform.position = new Vector3(robot, 0, 0);
		GameObject.Find("Marine").transform.position = new Vector3(marine, 0, 0);
		var enemy = Game.Get<EnemyController>("Enemy");
		enemy.currentTarget = null;
		enemy.transform.position = Vector3.zero;
		return enemy;
	}

	[Fact]
	public void TheEnemyWalksToAHeroInRangeFacesItAndAttacks()
	{
		new Game("EnemyController");
		var enemy = Game.Get<EnemyController>("Enemy");
		var attacks = new HashSet<string>();
		for (int i = 0; i < 300; i++)
		{
			Game.Run(Game.FrameTime);
			// Checked on every frame, so at no point in the run does the enemy target Marine.
			Assert.NotEqual("Marine", enemy.currentTarget.tag);
			foreach (string clip in new[] { "punchright", "punchleft", "kickright" })
				if (enemy.animation.IsPlaying(clip))
					attacks.Add(clip);
		}
		Vector3 target = enemy.currentTarget.transform.position;
		// After 300 frames, or 10 seconds, the enemy stands within about 1.22 units of its target
		// (squared distance under 1.5) and faces it along x.
		Assert.True((enemy.transform.position - target).sqrMagnitude < 1.5f);
		Assert.Equal(System.Math.Sign(target.x - enemy.transform.position.x), System.Math.Sign(enemy.transform.forward.x));
		Assert.NotEmpty(attacks);
	}

	[Theory]
	[InlineData(3, 20, 30, "Alien")]
	[InlineData(3, -4, 30, "Alien Robot")]
	[InlineData(-2, 30, 4, "Alien Marine")]
	[InlineData(3, -4, 2, "Alien Robot Marine")]
	[InlineData(5, -6, 30, "")]
	public void TheEnemyPicksAmongTheHeroesInRange(float alien, float robot, float marine, string choices)
	{
		var enemy = Enemy(alien, robot, marine);
		var picked = new SortedSet<string>();
		for (int seed = 0; seed < 40; seed++)
		{
			// Target and position are reset for every seed, so each single-frame pick depends only
			// on the random state.
			UnityEngine.Random.seed = seed;
			enemy.currentTarget = null;
			enemy.transform.position = Vector3.zero;
			Game.Run(Game.FrameTime);
			if (enemy.currentTarget)
				picked.Add(enemy.currentTarget.tag);
		}
		Assert.Equal(new SortedSet<string>(choices.Split(' ', System.StringSplitOptions.RemoveEmptyEntries)), picked);
	}

	[Theory]
	[InlineData("flinch")]
	[InlineData("enemydie")]
	public void NoAttackWhileFlinchingOrDying(string clip)
	{
		// With Alien at 0.5, beside the enemy, a flinch or death clip must keep playing through 25
		// frames without being replaced.
		var enemy = Enemy(0.5f, 30, 30);
		Game.Run(0.2f);
		enemy.animation.Play(clip);
		for (int i = 0; i < 25; i++)
		{
			Game.Run(Game.FrameTime);
			Assert.True(enemy.animation.IsPlaying(clip));
		}
	}

	[Theory]
	[InlineData(1, 1)]
	[InlineData(-1, -1)]
	[InlineData(0, 1)]
	public void TheEnemyFacesLeftOrRightOfItsTarget(float alien, int facing)
	{
		// With Alien at x = 0, right where the enemy stands, the enemy faces +x.
		var enemy = Enemy(alien, 30, 30);
		Game.Run(Game.FrameTime);
		Assert.Equal(facing, System.Math.Round(enemy.transform.forward.x));
	}
}
