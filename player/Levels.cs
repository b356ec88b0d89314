// Stand-in for Unity's player: the assets (blank placeholders with names) and the levels, built in
// code with the objects and inspector fields that the scripts look up.
using UnityEngine;

public static class Levels
{
	static GameObject lion, cyborg, spinlion, spinCyborg, home;
	static GUISkin startskin, lionskin, cyborgskin, gameSkin;
	static bool registered;

	public static void Register()
	{
		if (registered)
			return;
		registered = true;
		Engine.MakeAssets(MakeAssets);
		Engine.AddLevel("Main menu", MainMenu);
		Engine.AddLevel("FightingSceneTest", Fight);
		Engine.AddLevel("Results", () => Make("Results", null).AddComponent<FightCompletion>().gameObject.AddComponent<NetworkView>());
		Engine.AddLevel("Menu", () => { Menu menu = Make("Menu", null).AddComponent<Menu>(); menu.lion = lion; menu.brute = cyborg; });
		Engine.AddLevel("EnemyController", EnemyScene);
	}

	static void MakeAssets()
	{
		lion = Fighter("Lion");
		cyborg = Fighter("Cyborg");
		spinlion = Preview("spinlion", "lion");
		spinCyborg = Preview("SpinCyborg", "Cyborg");
		home = Make("Home", null);
		home.AddComponent<NetworkView>();
		startskin = new GUISkin("start skin");
		lionskin = new GUISkin("lion skin");
		cyborgskin = new GUISkin("cyborg skin");
		gameSkin = new GUISkin("game skin");
	}

	static GameObject Make(string name, GameObject parent, Vector3 position = default(Vector3))
	{
		var g = new GameObject(name);
		g.transform.position = position;
		if (parent != null)
			g.transform.parent = parent.transform;
		return g;
	}

	static AudioClip[] Sounds(string owner, int count)
	{
		var clips = new AudioClip[count];
		for (int i = 0; i < count; i++)
			clips[i] = new AudioClip(owner + " sound " + (i + 1));
		return clips;
	}

	/// <summary>A fighter: clips 0 idle, 1 walk, 2 to 5 attacks (each moving its fist out and back), 6 to 10 hit reactions.</summary>
	static GameObject Fighter(string name)
	{
		GameObject f = Make(name, null);
		f.tag = "Player";
		var clips = f.AddComponent<Animation>().clips;
		clips.Add(new AnimationState("Idle", 1, true));
		clips.Add(new AnimationState("Walk", 1, true));
		foreach (string attack in new[] { "Left punch", "Right punch", "Left strong", "Right strong" })
			clips.Add(new AnimationState(attack, 1, false) { mover = attack.StartsWith("Left") ? "left hand" : "right hand", reach = new Vector3(0, 0, 6) });
		for (int i = 1; i <= 5; i++)
			clips.Add(new AnimationState("Hit reaction " + i, 1, false));
		f.AddComponent<Renderer>();
		f.AddComponent<Collider>().size = new Vector3(2, 2, 2);
		f.AddComponent<AudioSource>();
		f.AddComponent<Stats>();
		GameObject ray = Make("raycast object", f);
		var controls = f.AddComponent<CharacterControls>();
		controls.soundEffects = Sounds(name, 3);
		controls.raycastObject = ray;
		var ai = f.AddComponent<EnemyAI>();
		ai.enabled = false;
		ai.soundEffects = Sounds(name, 4);
		ai.raycastObject = ray;
		var hands = f.AddComponent<CharacterHands>();
		var original = f.AddComponent<OriginalGameObjectName>();
		original.originalModel = f;
		original.originalName = name;
		f.AddComponent<NetworkView>();
		f.AddComponent<DisableNetworkRenderer>();
		f.AddComponent<CharacterNameGUI>();
		hands.leftHand = Hand(f, "left hand", -0.6f);
		hands.rightHand = Hand(f, "right hand", 0.6f);
		return f;
	}

	static GameObject Hand(GameObject fighter, string name, float x)
	{
		GameObject hand = Make(name, fighter, new Vector3(x, 0, 0.5f));
		var c = hand.AddComponent<Collider>();
		c.isTrigger = true;
		c.size = new Vector3(0.5f, 0.5f, 0.5f);
		hand.AddComponent<FistCollision>().parent = fighter;
		hand.AddComponent<NetworkView>();
		return hand;
	}

	static GameObject Preview(string name, string tag)
	{
		GameObject p = Make(name, null);
		p.tag = tag;
		GameObject model = Make(name + " model", p, new Vector3(5, 0, 0));
		model.AddComponent<Renderer>();
		model.AddComponent<RotateAround>();
		return p;
	}

	static void MainMenu()
	{
		GameObject backdrop = Make("Backdrop", null);
		backdrop.AddComponent<Renderer>();
		backdrop.AddComponent<EnabledRenderer>();
		backdrop.AddComponent<DoNotDestroy>();
		var menu = Make("Menu", null).AddComponent<GUImenu>();
		menu.gameObject.AddComponent<NetworkView>();
		menu.startskin = startskin;
		menu.Lionskin = lionskin;
		menu.Cyborgskin = cyborgskin;
		menu.BeerMatText = new Texture2D("logo");
		menu.startSmall = new Font("start small");
		menu.lionSmall = new Font("lion small");
		menu.robotSmall = new Font("robot small");
		menu.startSky = new Material("start sky");
		menu.lionsky = new Material("lion sky");
		menu.Cyborgsky = new Material("cyborg sky");
		menu.Lion = lion;
		menu.Cyborg = cyborg;
		menu.spinlion = spinlion;
		menu.SpinCyborg = spinCyborg;
	}

	static void Fight()
	{
		GameObject camera = Make("ARCamera", null, new Vector3(0, 150, -1000));
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		var spawn = camera.AddComponent<CharacterSpawn>();
		spawn.home = home;
		spawn.currentskin = gameSkin;
		var stats = camera.AddComponent<GUIStats>();
		stats.gameSkin = gameSkin;
		stats.healthTexture = new Texture2D("health");
		stats.healthBoarder = new Texture2D("health border");
		camera.AddComponent<NetworkConnectionHandler>();
		camera.AddComponent<NetworkView>();
		Marker("ImageTargetPlayer", "imagePlayer", -300);
		Marker("ImageTargetEnemy", "imageEnemy", 300);
	}

	/// <summary>A printed marker at scale 200; LookAway stands behind its LookAwayHolder.</summary>
	static void Marker(string name, string tag, float x)
	{
		GameObject marker = Make(name, null, new Vector3(x, 0, 0));
		marker.tag = tag;
		marker.transform.localScale = new Vector3(200, 200, 200);
		marker.AddComponent<TrackableBehaviour>();
		marker.AddComponent<MarkerTrackableEventHandler>();
		marker.AddComponent<SendMarkerPosition>();
		marker.AddComponent<NetworkView>();
		GameObject holder = Make("LookAwayHolder", marker, new Vector3(x, 0, 0));
		holder.AddComponent<HomeLookAt>();
		Make("LookAway", holder, new Vector3(x, 0, -200));
	}

	/// <summary>An enemy driven by EnemyController among heroes: Alien and Robot within its range of 5, Marine beyond.</summary>
	static void EnemyScene()
	{
		GameObject enemy = Make("Enemy", null);
		enemy.AddComponent<Renderer>();
		var clips = enemy.AddComponent<Animation>().clips;
		clips.Add(new AnimationState("walk", 1, true));
		foreach (string clip in new[] { "flinch", "enemydie", "punchright", "punchleft", "kickright" })
			clips.Add(new AnimationState(clip, 1, false));
		enemy.AddComponent<EnemyController>();
		foreach (var hero in new[] { new { tag = "Alien", x = 3f }, new { tag = "Robot", x = -4f }, new { tag = "Marine", x = 12f } })
		{
			GameObject h = Make(hero.tag, null, new Vector3(hero.x, 0, 0));
			h.tag = hero.tag;
			h.AddComponent<Renderer>();
		}
	}
}
