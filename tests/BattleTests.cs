using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The battle rules and the chest popup on the shared started game: the game's own
// prefabs and Init methods on a ground of our own far from the towers. Dispose puts back the account,
// the floor and the units' registrations, and destroys what a test made.
[Collection ("game")]
public class BattleTests : IDisposable {
	const float X0 = 5000, Top = 100;
	readonly GameManager gm = GameManager.GetInstance ();
	readonly Account a = GameManager.GetInstance ().savedata.account;
	readonly int coin, today, diamond, kills, tower;
	readonly List<GameObject> made = new List<GameObject> ();

	public BattleTests () {
		coin = a.coin;
		today = a.todaycoin;
		diamond = a.diamond;
		kills = a.killmonster;
		tower = gm.towernum;
		GameObject ground = new GameObject ("arena");
		ground.layer = 8;
		ground.transform.position = new Vector3 (X0, Top, 0);
		BoxCollider2D box = ground.AddComponent<BoxCollider2D> ();
		box.size = new Vector2 (200, 1);
		box.offset = new Vector2 (0, -0.5f);
		made.Add (ground);
	}

	public void Dispose () {
		foreach (var units in new[] { gm.playerList, gm.heroList }) {
			foreach (int key in units.Where (p => made.Contains (p.Value.gameObject)).Select (p => p.Key).ToList ()) {
				units.Remove (key);
			}
		}
		foreach (GameObject go in made) {
			if (go) {
				UnityEngine.Object.Destroy (go);
			}
		}
		a.coin = coin;
		a.todaycoin = today;
		a.diamond = diamond;
		a.killmonster = kills;
		gm.towernum = tower;
		HostRun.Save (Application.persistentDataPath, "UPDATE Account SET Coin=" + coin + ", TodayCoin=" + today
			+ ", Diamond=" + diamond + ", KillMonster=" + kills);
		Engine.Frame ();
	}

	GameObject Spawn (string prefab, float x, float y = Top) {
		GameObject go = (GameObject)UnityEngine.Object.Instantiate (Resources.Load (prefab), new Vector3 (x, y, 0), new Quaternion ());
		made.Add (go);
		return go;
	}

	Tower arenaTower;

	Monster NewMonster (int id, int towernum, float x) {
		if (!arenaTower) {
			arenaTower = Spawn ("tower", X0 + 200, Top + 50).GetComponent<Tower> ();
		}
		arenaTower.towernum = towernum;
		Monster m = Spawn ("monster0" + id, X0 + x).GetComponent<Monster> ();
		m.Init (false, gm.GetMonsterInfo (id), towernum);
		m.tower = arenaTower;
		return m;
	}

	Player NewSoldier (float x, float y = Top) {
		Player p = Spawn ("player01", X0 + x, y).GetComponent<Player> ();
		p.Init (gm.GetRole (1), new RoleSave { id = 1, lv = 1 }); // hp 100, attack 15
		return p;
	}

	Player NewHero4 (float x) {
		Player p = Spawn ("hero04", X0 + x).GetComponent<Player> ();
		p.Init (gm.GetHero (4), new HeroSave { id = 4, lv = 1 }); // hp 6000
		return p;
	}

	static bool RunUntil (Func<bool> done, float seconds) {
		for (float t = 0; t < seconds && !done (); t += Engine.FrameStep) {
			Engine.Frame ();
		}
		return done ();
	}

	[Fact]
	public void ContactHurtsBothSidesAndKnocksTheSoldierBackOnlyWhenBothLive () {
		HeroSave thor = gm.GetHeroSave (3); // skill: soldiers take 20% less damage
		int thorLv = thor.lv;
		try {
			thor.lv = 1;
			SkillTotal.GetInstance ().Refresh ();
			Monster m = NewMonster (1, 10, 2); // hp 250, attack 20
			Player s = NewSoldier (0);
			Assert.True (RunUntil (() => m.attribute.hp < m.attribute.maxhp, 2));
			Assert.InRange (m.attribute.hp, 250 - 17, 250 - 13);
			Vector3 at = s.transform.position;
			Engine.Run (0.1f);
			Assert.Equal ("84", s.hp);
			Assert.True (s.transform.position.x < at.x - 0.2f && s.transform.position.y > Top + 0.1f, s.transform.position.ToString ());

			// A hit that kills the monster: no knockback, the soldier walks on.
			Monster weak = NewMonster (1, 10, 22);
			weak.attribute.hp = 1;
			Player t = NewSoldier (20);
			Assert.True (RunUntil (() => weak.attribute.hp <= 0, 2));
			float x = t.transform.position.x;
			Engine.Run (0.1f);
			Assert.True (t.transform.position.x > x, "walks on");
			Assert.Equal (Top, t.transform.position.y, 3);
		} finally {
			thor.lv = thorLv;
			SkillTotal.GetInstance ().Refresh ();
		}
	}

	[Fact]
	public void MonsterRegeneratesOnlyAfterThreeSecondsWithoutHits () {
		Monster m = NewMonster (1, 10, 0);
		Engine.Frame ();
		m.Damage (100, PlayerType.Soldier);
		Engine.Run (2);
		m.Damage (50, PlayerType.Soldier); // restarts the wait
		long hit = m.attribute.hp;
		Engine.Run (2.9f);
		Assert.Equal (hit, m.attribute.hp);
		Engine.Run (0.2f);
		Assert.True (m.attribute.hp > hit);
		Engine.Run (2);
		Assert.Equal (m.attribute.maxhp, m.attribute.hp);
	}

	// Hero 4's own equipment (HERORELIVE): killed, he stands up again with full hp, the second death is final.
	[Fact]
	public void HeroWithReliveEquipmentRevivesOnceWithoutItNot () {
		EquipSave soul = new EquipSave { id = 13, lv = 1 };
		gm.savedata.equipsaves.Add (soul);
		try {
			SkillTotal.GetInstance ().Refresh ();
			NewMonster (1, 1000, 2); // attack 200000: every hit kills
			Player h = NewHero4 (0);
			Assert.True (RunUntil (() => h.hp != null && long.Parse (h.hp) <= 0, 2));
			Engine.Run (1);
			Assert.Contains (h, gm.heroList.Values);
			Assert.True (RunUntil (() => h.hp == "6000", 2), "revived with full hp");
			Assert.True (RunUntil (() => !gm.heroList.ContainsValue (h), 2), "second death final");
			Engine.Run (2.6f);
			Assert.True (h == null);
		} finally {
			gm.savedata.equipsaves.Remove (soul);
			SkillTotal.GetInstance ().Refresh ();
		}
		NewMonster (1, 1000, 12);
		Player plain = NewHero4 (10);
		Assert.True (RunUntil (() => !gm.heroList.ContainsValue (plain), 2));
	}

	// Past floor 50 a plain monster drops only 20% of the time; a boss always drops 5 x 1 coins (+-1).
	[Fact]
	public void BossAlwaysDropsFiveFoldCoinsButNothingAtTheDayCap () {
		for (int i = 0; i < 5; i++) {
			int c = a.coin, d = a.todaycoin;
			Assert.True (NewMonster (5, 60, 3 * i).Damage (1000000, PlayerType.Soldier));
			Assert.InRange (a.coin - c, 4, 6);
			Assert.Equal (a.coin - c, a.todaycoin - d);
		}
		Assert.Equal ((a.todaycoin).ToString (), HostRun.Save (Application.persistentDataPath, "SELECT TodayCoin AS v FROM Account"));
		a.todaycoin = gm.GetTodayMaxCoin ();
		int before = a.coin;
		Assert.True (NewMonster (5, 60, 20).Damage (1000000, PlayerType.Soldier));
		Assert.Equal (before, a.coin);
		Assert.Equal (gm.GetTodayMaxCoin (), a.todaycoin);
	}

	// A summoned tree man starts with maxhp 1 (SpecialUI): his first hit sets his hp to 55 times the
	// damage, less that hit; later hits take plain damage.
	[Fact]
	public void TreeManFirstHitSetsHisHpTo55TimesTheDamage () {
		int trees = gm.TreeManCount;
		Player tree = Spawn ("hero010", X0).GetComponent<Player> ();
		try {
			tree.Init (1, 0.5f, 3000000000);
			NewMonster (1, 10, 2); // attack 20
			NewMonster (1, 10, 4);
			Assert.True (RunUntil (() => tree.hp == "1080", 3), tree.hp);
			Assert.Equal (1080f / 1100f, tree.slider.value, 4);
			Assert.True (RunUntil (() => tree.hp != "1080", 3));
			Assert.Equal ("1060", tree.hp);
		} finally {
			gm.treelist.Remove (tree);
			gm.TreeManCount = trees;
		}
	}

	// A door with no target takes a unit off the field: a soldier leaves the list, a tree man the count.
	[Fact]
	public void DoorWithoutTargetUnregistersTheUnit () {
		int trees = gm.TreeManCount;
		GameObject door = new GameObject ("door");
		made.Add (door);
		door.tag = "Door";
		door.transform.position = new Vector3 (X0 + 2, Top, 0);
		BoxCollider2D box = door.AddComponent<BoxCollider2D> ();
		box.isTrigger = true;
		box.size = new Vector2 (0.4f, 1.5f);
		box.offset = new Vector2 (0, 0.75f);
		door.AddComponent<Door> ();
		Player s = NewSoldier (0);
		Player tree = Spawn ("hero010", X0).GetComponent<Player> ();
		try {
			tree.Init (1, 0.5f, 3000000000);
			Assert.True (RunUntil (() => s == null, 2));
			Assert.DoesNotContain (s, gm.playerList.Values);
			Assert.True (RunUntil (() => tree == null, 3));
			Assert.Equal (trees, gm.TreeManCount);
		} finally {
			gm.treelist.Remove (tree);
			gm.TreeManCount = trees;
		}
	}

	// Building past five towers drops the two oldest; soldiers more than 4 left of the new first tower die;
	// the camera target moves to the newest tower.
	[Fact]
	public void NewTowersDropTheOldestKillUnitsLeftBehindAndMoveTheCamera () {
		List<Tower> towers = (List<Tower>)typeof (GameManager).GetField ("towerList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue (gm);
		Tower first = towers [0], second = towers [1], third = null;
		Player behind = NewSoldier (0), near = NewSoldier (2);
		float camera = 0;
		while (towers [0] == first) {
			third = towers.Count > 2 ? towers [2] : null;
			if (third) {
				behind.transform.position = new Vector3 (third.transform.position.x - 4.5f, Top, 0);
				near.transform.position = new Vector3 (third.transform.position.x - 3.5f, Top, 0);
			}
			camera = CameraManager.GetInstance ().targetpos.x;
			gm.towernum = towers [towers.Count - 1].towernum;
			gm.InitTower ();
		}
		Assert.Same (third, towers [0]);
		Engine.Frame ();
		Assert.True (first == null && second == null, "oldest towers destroyed");
		Assert.True (third != null);
		float target = CameraManager.GetInstance ().targetpos.x;
		Assert.Equal ((int)towers [towers.Count - 1].transform.FindChild ("camera").position.x, target);
		Assert.True (target > camera);

		Engine.Run (2.6f);
		Assert.True (behind == null);
		Assert.DoesNotContain (behind, gm.playerList.Values);
		Assert.Contains (near, gm.playerList.Values);
	}

	// A soldier reaching the chest of a tenth tower (tower02) opens the reward popup.
	[Fact]
	public void ChestGivesDiamondsByFloorAndItsPopupClosesAfterFiveSeconds () {
		ControlUITV page = UIControl.NowShowControlUITV;
		Transform reward = NoticeRewardUI.GetInstance ().transform;
		GameObject level = Spawn ("tower02", X0 + 100, Top + 20);
		level.GetComponent<Tower> ().towernum = 0; // its teleport door, which the soldier reaches, then counts nothing
		Transform chest = level.transform.FindChild ("Baoxiang");
		int sounds = Engine.PlayedSounds.Count;
		gm.towernum = 350; // (350 / 100 + 1) / 2 rounded up: 2 diamonds
		NewSoldier (chest.position.x - X0 - 0.3f, chest.position.y);
		Assert.True (RunUntil (() => reward.gameObject.activeSelf, 0.2f));
		gm.towernum = tower;
		Assert.Equal ("x2", reward.FindChild ("count").GetComponent<Text> ().text);
		Assert.Equal (diamond + 2, a.diamond);
		Assert.Equal ((diamond + 2).ToString (), HostRun.Save (Application.persistentDataPath, "SELECT Diamond AS v FROM Account"));
		Assert.Contains ("openbox", Engine.PlayedSounds.Skip (sounds));
		Assert.Same (reward.GetComponent<ControlUITV> (), UIControl.NowShowControlUITV);
		Engine.Frame ();
		Assert.True (chest == null);

		Engine.Run (4.8f);
		Assert.True (reward.gameObject.activeSelf);
		Engine.Run (0.3f);
		Assert.False (reward.gameObject.activeSelf);
		Assert.Same (page, UIControl.NowShowControlUITV);
	}
}
