using System.IO;
using System.Text.RegularExpressions;
using Xunit;

// What the game does, through the host program (the README's start command): the start screen, the idle
// battle, the lists, the leaderboard, the stats, the hero offer and the sounds. Saves are made by a first
// short run, then seeded.
public class JobTests {
	static int Count (string text, string part) {
		return Regex.Matches (text, Regex.Escape (part)).Count;
	}

	[Fact]
	public void StartScreenEscapeQuitsBeforeTheGameOpens () {
		string dir = HostRun.NewSaveDir ();
		string output = HostRun.Run (dir, "screen\nescape\nscreen\nenter\n");
		Assert.Equal (1, Count (output, "== screen =="));
		Assert.Contains ("Canvas/Tip: 按任意键开始游戏", output);
		Assert.False (Directory.Exists (Path.Combine (dir, "tower")));
	}

	// An arrow key opens the game; the idle battle on a fresh save named and past guide 01.
	[Fact]
	public void IdleBattleClimbsEarnsCoinsAndSavesTheFloor () {
		string dir = HostRun.NewSaveDir ();
		string output = HostRun.Run (dir, "right\nwait 1\ntype 勇者\ndown\ndown\nenter\nenter\nwait 90\nscreen\n");
		Match m = Regex.Match (output, @"status: tower (\d+), coins (\d+), diamonds 20, soldiers (\d+)");
		Assert.True (m.Success, output);
		int tower = int.Parse (m.Groups [1].Value), coins = int.Parse (m.Groups [2].Value);
		Assert.True (tower >= 4, "tower " + tower); // an even floor cleared: new towers built
		Assert.Equal (tower.ToString (), HostRun.Save (dir, "SELECT TowerNum AS v FROM Account"));
		Assert.True (int.Parse (m.Groups [3].Value) > 0);
		Assert.True (int.Parse (HostRun.Save (dir, "SELECT KillMonster AS v FROM Account")) > 0);
		// Every coin is a drop counted into today's coins, under the cap; the coins reach the save.
		Assert.InRange (coins, 1, 799);
		Assert.Equal (coins.ToString (), HostRun.Save (dir, "SELECT TodayCoin AS v FROM Account"));
		Assert.InRange (int.Parse (HostRun.Save (dir, "SELECT Coin AS v FROM Account")), 1, coins);
		// Style-1 music once (later tower builds keep it), monsters die with their sound.
		Assert.Equal (1, Count (output, "[sound] battle01"));
		Assert.DoesNotContain ("[sound] battle02", output);
		Assert.Contains ("[sound] dead01", output);
	}

	// Equipment, hero list, soldier list, leaderboard and stats in one run at floor 10 with today's coins at the cap (no drops).
	[Fact]
	public void ListsBuyAndUpgradeThenLeaderboardAndStatsShowTheResult () {
		string dir = HostRun.Seeded ("UPDATE Account SET NickName='勇者', Guide=1, TowerNum=10, Coin=240, Diamond=130, TodayCoin=800, KillMonster=7",
			"UPDATE HeroSave SET Unlock=1 WHERE ID<=2");
		string output = HostRun.Run (dir, "enter\nwait 1\n"
			+ "right\nright\nenter\nenter\ndown\ndown\ndown\nenter\nscreen\nescape\n" // equipment 1 (coins), 7 (diamonds)
			+ "left\nenter\nenter\nenter\nenter\nenter\nenter\nenter\ndown\nenter\nscreen\nescape\nescape\n" // hero 1 to level 5, hero 2 short
			+ "left\nenter\nenter\nleft\nenter\nenter\nenter\nright\nenter\nscreen\nescape\nescape\n" // soldier 2 bought, 1 to level 3, 2 short
			+ "right\nright\nright\nright\nenter\nscreen\nescape\nright\nenter\nscreen\nescape\n");
		string[] s = HostRun.Screens (output);
		Assert.Equal (5, s.Length);

		Assert.Contains ("status: tower 10, coins 140, diamonds 100,", s [0]);
		Assert.Contains ("UI/EquipUI/Total/count1: 普通装备数:2\n", s [0]);
		Assert.Contains ("UI/EquipUI/Total/Att01: 攻击+<color=#03A8EE>15</color>%", s [0]);
		Assert.Contains ("UI/EquipUI/Total/Att02: 攻击+<color=#03A8EE>10</color>%", s [0]);
		Assert.Contains ("UI/EquipUI/Total/Att03: 固定攻击+<color=#03A8EE>25</color>", s [0]);
		Assert.Contains ("UI/EquipUI/Total/Att04: 固定攻击+<color=#03A8EE>20</color>", s [0]);
		Assert.Contains ("UI/EquipUI/Total/Hp01: 生命+0%", s [0]);

		Assert.Contains ("heroinfo(Clone)/Lv: 等级5\n", s [1]);
		Assert.Contains ("notice01(Clone)/Text: 英雄已满级", s [1]);
		Assert.Contains ("UI/NoticeUI/Text: 钻石不足,是否花费5元购买50钻石 / (还需要30钻石)", s [1]);
		Assert.Contains ("> UI/NoticeUI/YesBtn [focus]", s [1]);

		Assert.Contains ("notice01(Clone)/Text: 士兵已满级", s [2]);
		Assert.Contains ("UI/NoticeUI/Text: 金币不足,是否花费5元购买10000金币 / (还需要80金币)", s [2]);

		Assert.Contains ("UI/TopUI/01/grid/row1/num: 900\n", s [3]);
		Assert.Contains ("UI/TopUI/02/grid/row6/Text: 63\n  UI/TopUI/02/grid/row6/name: 勇者\n  UI/TopUI/02/grid/row6/num: 10\n", s [3]);

		foreach (string line in new[] { "killmonster: 击杀怪物数量:7", "killboss: 击杀BOSS数量:1", "toprank: 历史最高排名:63",
			"treecount: 终极召唤次数:0", "player01: 最高士兵生命:300", "player02: 最高士兵攻击:88", "hero01: 最高英雄生命:15000", "hero02: 最高英雄攻击:2222" }) {
			Assert.Contains ("UI/TotalUI/" + line + "\n", s [4]);
		}

		Assert.Equal ("1,7", HostRun.Save (dir, "SELECT group_concat(ID) AS v FROM (SELECT ID FROM EquipSave ORDER BY ID)"));
		Assert.Equal ("5", HostRun.Save (dir, "SELECT Lv AS v FROM HeroSave WHERE ID=1"));
		Assert.Equal ("0", HostRun.Save (dir, "SELECT Lv AS v FROM HeroSave WHERE ID=2"));
		Assert.Equal ("3,1,0", HostRun.Save (dir, "SELECT group_concat(Lv) AS v FROM (SELECT Lv FROM RoleSave WHERE ID<=3 ORDER BY ID)"));
		Assert.Equal ("0|0|63", HostRun.Save (dir, "SELECT Coin||'|'||Diamond||'|'||TopRank AS v FROM Account"));
		Assert.Equal (10, Count (output, "[sound] buysuccess"));
	}

	// The equipment cards after a restart: only owned hero gear shows its hero's label, unowned hero gear
	// its red tag, and a card reused for owned ordinary gear keeps no label of the gear it held first.
	[Fact]
	public void EquipmentCardsLabelOnlyOwnedHeroGear () {
		string dir = HostRun.Seeded ("UPDATE Account SET NickName='勇者', Guide=1, TowerNum=10",
			"INSERT INTO EquipSave VALUES(8,1)", "INSERT INTO EquipSave VALUES(10,1)");
		string s = HostRun.Screens (HostRun.Run (dir, "enter\nwait 1\nright\nright\nenter\nscreen\n")) [0];
		Assert.Equal (1, Count (s, "/target: "));
		Assert.Matches (@"Name: 剑圣之刃\n[^\n]*/des: 剑圣攻击\+50%\n[^\n]*/target: \(剑圣专属\)\n", s);
		Assert.Contains ("/des: 女武神生命+50%<color=#B50A14>(女武神专属)</color>\n", s);
	}

	// The hero offer past floor 50, and the music of the water scenery. SendHeroUI.Refresh rolls 50%:
	// the other branch opens the tree-man popup instead.
	[Fact]
	public void HeroOfferComesAfter60SecondsPastFloor50 () {
		string dir = HostRun.Seeded ("UPDATE Account SET NickName='勇者', Guide=1, TowerNum=60, Diamond=30", "UPDATE HeroSave SET Lv=1 WHERE ID=1");
		string output = HostRun.Run (dir, "enter\nwait 57\nscreen\nwait 6\nscreen\nenter\nscreen\n");
		string[] s = HostRun.Screens (output);
		Assert.Contains ("[sound] battle02", output);
		Assert.DoesNotContain ("[sound] battle01", output);
		Assert.DoesNotContain ("UI/SendHeroUI", s [0]);
		Assert.DoesNotContain ("UI/SpecialUI", s [0]);
		if (s [1].Contains ("UI/SendHeroUI")) {
			// The next hero to buy (2, unlocked at 60) offered; OK buys him.
			Assert.Contains ("UI/SendHeroUI/Name: 女武神\n", s [1]);
			Assert.Contains ("> UI/SendHeroUI/Button/cost: 30\n", s [1]);
			Assert.DoesNotContain ("UI/SendHeroUI", s [2]);
			Assert.Equal ("1", HostRun.Save (dir, "SELECT Lv AS v FROM HeroSave WHERE ID=2"));
			Assert.Equal ("0", HostRun.Save (dir, "SELECT Diamond AS v FROM Account"));
		} else {
			Assert.Contains ("UI/SpecialUI/title", s [1]);
		}
	}
}
