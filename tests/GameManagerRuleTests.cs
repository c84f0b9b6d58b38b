/*
 * Drives GameManager's rules directly on the one started game the collection shares: tower floor
 * counts and rule lookups, the daily coin cap, purchase checks, next ids, the rank list, AI rank
 * growth, pay order bookkeeping and what reaches the save. Each test snapshots the fields it
 * touches, sets them to build its case, and checks the returned values, the in-memory save objects
 * and, through Save, the SQLite file the game wrote. Since state outlives each test, every change
 * is undone in a finally block, in memory and in the save rows alike.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The GameManager rules the game rests on, on the shared started game; every test puts back what it changes.
[Collection ("game")]
public class GameManagerRuleTests {
	/// <summary>
	/// The same singleton for every test in the collection, so anything left changed here is seen
	/// by later tests.
	/// </summary>
	readonly GameManager gm = GameManager.GetInstance ();

	/// <summary>
	/// Reads the save the fixture's game writes, since StartedGame pointed persistentDataPath at
	/// its own fresh folder; returns column v of the first row, or null when no row matches.
	/// </summary>
	static string Save (string sql) {
		return HostRun.Save (Application.persistentDataPath, sql);
	}

	// Tenth towers: all floors equal, 4-5 plus one per 50; odd towers use rule floors 1-3, even 4-6,
	// of the first rule reaching the tower, past the last rule the last one.
	[Theory]
	[InlineData (10, 4, 5, 4, 5, 4, 5)]
	[InlineData (110, 6, 7, 6, 7, 6, 7)]
	[InlineData (99, 3, 4, 3, 4, 3, 5)]
	[InlineData (98, 3, 5, 4, 5, 4, 5)]
	[InlineData (1001, 3, 5, 4, 5, 4, 6)]
	public void TowerFloorCountsFollowTheTowerRules (int tower, int lo0, int hi0, int lo1, int hi1, int lo2, int hi2) {
		// A fixed seed makes the 200 draws repeat the same way on every run, so the seen sets are
		// stable.
		UnityEngine.Random.InitState (7);
		int[] lo = { lo0, lo1, lo2 }, hi = { hi0, hi1, hi2 };
		var seen = new HashSet<int>[] { new HashSet<int> (), new HashSet<int> (), new HashSet<int> () };
		for (int n = 0; n < 200; n++) {
			int[] c = gm.GetTowerFloorCount (tower);
			// Only tenth towers must have all three floors equal; other towers may differ per
			// floor.
			if (tower % 10 == 0) {
				Assert.True (c [0] == c [1] && c [1] == c [2]);
			}
			for (int f = 0; f < 3; f++) {
				seen [f].Add (c [f]);
			}
		}
		for (int f = 0; f < 3; f++) {
			// Demands every value from lo to hi and nothing else: lo 4 and hi 5 give Range(4, 2),
			// so the sorted seen set must be exactly 4, 5.
			Assert.Equal (Enumerable.Range (lo [f], hi [f] - lo [f] + 1), seen [f].OrderBy (v => v));
		}
	}

	[Fact]
	public void TowerRuleChoiceAndTowerInfoCycle () {
		// Rule choice: tower 10 meets the rule reaching 10, 11 falls to the next rule at 50, and
		// 5000, past every rule, gets the last one at 1000.
		Assert.Equal (10, gm.GetTowerRule (10).targetnum);
		Assert.Equal (50, gm.GetTowerRule (11).targetnum);
		Assert.Equal (1000, gm.GetTowerRule (5000).targetnum);
		Assert.Equal (1, gm.GetTowerInfo (10).id);
		Assert.Equal (2, gm.GetTowerInfo (11).id);
		// Info ids wrap: tower 100 gives 10 and 101 starts over at 1.
		Assert.Equal (10, gm.GetTowerInfo (100).id);
		Assert.Equal (1, gm.GetTowerInfo (101).id);
		Assert.Equal (new List<int> { 16, 17 }, gm.GetTowerInfo (95).monsterlist01);
	}

	[Fact]
	public void TodayCoinCapRisesPastFloor50UpTo10000 () {
		int keep = gm.towernum;
		try {
			// Floor and expected cap pairs: 800 at floor 50, then ten per floor (51 gives 510, 999
			// gives 9990) until the 10000 ceiling, which 1500 hits.
			int[][] cases = { new[] { 50, 800 }, new[] { 51, 510 }, new[] { 999, 9990 }, new[] { 1500, 10000 } };
			foreach (int[] c in cases) {
				gm.towernum = c [0];
				Assert.Equal (c [1], gm.GetTodayMaxCoin ());
			}
		} finally {
			gm.towernum = keep;
		}
	}

	[Fact]
	public void MoneyChecksForSoldiersHeroesAndEquipment () {
		Account a = gm.savedata.account;
		int coin = a.coin, diamond = a.diamond, tower = gm.towernum;
		int[] roleLv = gm.savedata.rolesaves.Select (r => r.lv).ToArray ();
		int[] heroLv = gm.savedata.herosaves.Select (h => h.lv).ToArray ();
		// A copy of the list, so the finally block can put the same entries back after Clear.
		List<EquipSave> equips = gm.savedata.equipsaves.ToList ();
		try {
			a.diamond = 0;
			// All levels zeroed so only the levels set below decide each check.
			foreach (RoleSave r in gm.savedata.rolesaves) r.lv = 0;
			foreach (HeroSave h in gm.savedata.herosaves) h.lv = 0;
			// Soldiers: an owned one below level 3 affordable (30), else the first unbought one (80) decides.
			gm.savedata.rolesaves [0].lv = 1;
			a.coin = 30;
			Assert.True (gm.isMoneyEnoughtoBuyplayer ());
			a.coin = 29;
			Assert.False (gm.isMoneyEnoughtoBuyplayer ());
			// At level 3 soldier 0 no longer counts, so the first unbought soldier's 80 coins
			// decides.
			gm.savedata.rolesaves [0].lv = 3;
			a.coin = 79;
			Assert.False (gm.isMoneyEnoughtoBuyplayer ());
			a.coin = 80;
			Assert.True (gm.isMoneyEnoughtoBuyplayer ());
			// Heroes, in diamonds: none before hero 1's floor 50; level 5 is the top; hero 2 waits for floor 60.
			a.diamond = 1000;
			gm.towernum = 49;
			Assert.False (gm.isMoneyEnoughtoBuyhero ());
			gm.towernum = 50;
			a.diamond = 20;
			Assert.True (gm.isMoneyEnoughtoBuyhero ());
			a.diamond = 19;
			Assert.False (gm.isMoneyEnoughtoBuyhero ());
			// Hero 1 at the top level with 1000 diamonds still fails, as hero 2 stays locked at
			// floor 50.
			gm.savedata.herosaves [0].lv = 5;
			a.diamond = 1000;
			Assert.False (gm.isMoneyEnoughtoBuyhero ());
			// Equipment not yet bought, each by its own currency (coins 100 for 1-2, diamonds 30 for 7).
			gm.savedata.equipsaves.Clear ();
			a.coin = 100;
			a.diamond = 29;
			Assert.True (gm.isMoneyEnoughtoBuyequip ());
			gm.savedata.equipsaves.Add (new EquipSave { id = 1, lv = 1 });
			gm.savedata.equipsaves.Add (new EquipSave { id = 2, lv = 1 });
			// With 1 and 2 owned, 100 coins and 29 diamonds buy nothing left.
			Assert.False (gm.isMoneyEnoughtoBuyequip ());
			a.coin = 0;
			a.diamond = 30;
			Assert.True (gm.isMoneyEnoughtoBuyequip ());
		} finally {
			a.coin = coin;
			a.diamond = diamond;
			gm.towernum = tower;
			for (int i = 0; i < roleLv.Length; i++) gm.savedata.rolesaves [i].lv = roleLv [i];
			for (int i = 0; i < heroLv.Length; i++) gm.savedata.herosaves [i].lv = heroLv [i];
			// Clear then AddRange restores the original EquipSave objects, not copies.
			gm.savedata.equipsaves.Clear ();
			gm.savedata.equipsaves.AddRange (equips);
		}
	}

	[Fact]
	public void NextSoldierAndHeroIds () {
		Account a = gm.savedata.account;
		int stored = a.towernum, tower = gm.towernum;
		int[] roleLv = gm.savedata.rolesaves.Select (r => r.lv).ToArray ();
		int[] heroLv = gm.savedata.herosaves.Select (h => h.lv).ToArray ();
		try {
			foreach (HeroSave h in gm.savedata.herosaves) h.lv = 0;
			// Soldiers 1 and 2 owned makes 3 next; once all are owned the answer is 0.
			foreach (RoleSave r in gm.savedata.rolesaves) r.lv = r.id <= 2 ? 1 : 0;
			Assert.Equal (3, gm.getNextPlayerID ());
			foreach (RoleSave r in gm.savedata.rolesaves) r.lv = 1;
			Assert.Equal (0, gm.getNextPlayerID ());
			// Unlocks go by the stored floor, not the live one; the highest unlocked unbought hero first.
			a.towernum = 0;
			gm.towernum = 100;
			Assert.Equal (1, gm.getNextHeroID ());
			Assert.Equal (0, gm.getNextBuyHeroID ());
			// Stored floor 60 unlocks heroes 1 and 2; the higher unbought one, 2, is both next and
			// next to buy.
			a.towernum = 60;
			Assert.Equal (2, gm.getNextHeroID ());
			Assert.Equal (2, gm.getNextBuyHeroID ());
			// All unlocked ones bought: the highest owned hero, nothing to buy.
			gm.savedata.herosaves [0].lv = gm.savedata.herosaves [1].lv = 1;
			Assert.Equal (2, gm.getNextHeroID ());
			Assert.Equal (0, gm.getNextBuyHeroID ());
		} finally {
			a.towernum = stored;
			gm.towernum = tower;
			for (int i = 0; i < roleLv.Length; i++) gm.savedata.rolesaves [i].lv = roleLv [i];
			for (int i = 0; i < heroLv.Length; i++) gm.savedata.herosaves [i].lv = heroLv [i];
		}
	}

	[Fact]
	public void RankListAroundThePlayerAndTopRankKept () {
		List<RankSave> ranks = gm.savedata.ranksaves;
		int tower = gm.towernum, top = gm.savedata.account.toprank;
		try {
			// Ten rows, lowest place first: copies below shifted down one place, the player, stored entries above.
			int[][] ids = {
				new[] { 24, 23, 22, 21, 20, 19, 18, 17, 16, 15 },
				new[] { 10, 9, 8, 7, 6, 5, 4, 3, 2, 1 },
				new[] { 10, 9, 8, 7, 6, 5, 4, 3, 2, 1 },
				new[] { 71, 70, 69, 68, 67, 66, 65, 64, 63, 62 } };
			// Rank 20 puts the player in the fifth row under shifted copies 24-21; ranks 3 and 1
			// both clamp to the top ten; rank 71 puts the player in the first row.
			int[] rank = { 20, 3, 1, 71 };
			gm.towernum = 5;
			for (int k = 0; k < rank.Length; k++) {
				List<RankSave> list = gm.getPlayerRankList (rank [k]);
				Assert.Equal (ids [k], list.Select (r => r.id));
				RankSave me = list.Single (r => r.id == rank [k]);
				Assert.Equal (gm.savedata.account.nickname, me.name);
				// The player's row carries the live floor, 5 here.
				Assert.Equal (5, me.num);
			}
			// Row 5 for rank 20 is stored entry id 19 itself, and the shifted copies above leave
			// stored entry id 20 unchanged.
			Assert.Same (ranks [18], gm.getPlayerRankList (20) [5]);
			Assert.Equal (20, ranks [19].id);
			// Rank: first entry below the floor, a tie is not beaten; the best rank is kept, in the save too.
			gm.savedata.account.toprank = 0;
			// Equal to the second entry is a tie, not a win, so place 3; one floor above the first
			// entry gives place 1.
			gm.towernum = ranks [1].num;
			Assert.Equal (3, gm.getPlayerTopNum ());
			gm.towernum = ranks [0].num + 1;
			Assert.Equal (1, gm.getPlayerTopNum ());
			// Falling back to place 3 keeps the best rank at 1.
			gm.towernum = ranks [1].num;
			Assert.Equal (3, gm.getPlayerTopNum ());
			Assert.Equal (1, gm.savedata.account.toprank);
			Assert.Equal ("1", Save ("SELECT TopRank AS v FROM Account"));
			// Floor 0 is below every entry, so the place is one past the list.
			gm.towernum = 0;
			Assert.Equal (ranks.Count + 1, gm.getPlayerTopNum ());
		} finally {
			gm.towernum = tower;
			gm.SetTopRank (top);
		}
	}

	[Fact]
	public void AiRanksRiseEvery30Floors () {
		List<RankSave> ranks = gm.savedata.ranksaves;
		int tower = gm.towernum, last = gm.savedata.account.lastairefresh;
		int[] nums = ranks.Select (r => r.num).ToArray ();
		string first = Save ("SELECT Num AS v FROM Rank WHERE ID=1");
		try {
			// Mark at last+1 and floor last+30 is only 29 floors on, so nothing may change.
			gm.savedata.account.lastairefresh = last + 1;
			gm.towernum = last + 30;
			gm.RefreshAI ();
			Assert.Equal (nums, ranks.Select (r => r.num));
			Assert.Equal (last + 1, gm.savedata.account.lastairefresh);
			// 30 floors: 30 / 6 * 5 = 25 more for every entry, in memory as in the save;
			// the mark goes down to a multiple of 6.
			gm.towernum = last + 31;
			gm.RefreshAI ();
			Assert.Equal (nums.Select (n => n + 25), ranks.Select (r => r.num));
			Assert.Equal ((int.Parse (first) + 25).ToString (), Save ("SELECT Num AS v FROM Rank WHERE ID=1"));
			// The new mark is the live floor rounded down to a multiple of 6, e.g. floor 67 gives
			// 66.
			int mark = gm.towernum - gm.towernum % 6;
			Assert.Equal (mark, gm.savedata.account.lastairefresh);
			Assert.Equal (mark.ToString (), Save ("SELECT LastAIRefresh AS v FROM Account"));
		} finally {
			// The mark moves only when the refresh ran, and only then do the save rows hold the
			// extra 25.
			if (gm.savedata.account.lastairefresh != last + 1) {
				Save ("UPDATE Rank SET Num=Num-25");
			}
			for (int i = 0; i < nums.Length; i++) ranks [i].num = nums [i];
			gm.towernum = tower;
			gm.SetAiRefresh (last);
		}
	}

	[Fact]
	public void PayOrderBookkeeping () {
		List<paystrInfo> orders = gm.savedata.paystrList;
		int before = orders.Count;
		// Null once the order's row is gone.
		string Count (string id) => Save ("SELECT Count AS v FROM PayStrList WHERE OrderIDStr='" + id + "'");
		try {
			gm.InsertPayStr (new paystrInfo { orderid = "t-a", propid = "001" });
			gm.InsertPayStr (new paystrInfo { orderid = "t-b", propid = "004" });
			// A repeated order id is ignored: the list grows by two, one row exists and propid
			// stays 001.
			gm.InsertPayStr (new paystrInfo { orderid = "t-a", propid = "002" });
			Assert.Equal (before + 2, orders.Count);
			Assert.Equal ("0", Count ("t-a"));
			Assert.Equal ("1", Save ("SELECT COUNT(*) AS v FROM PayStrList WHERE OrderIDStr='t-a'"));
			// The sent flag, in place.
			gm.UpdatePayStatus ("t-a", true);
			Assert.True (orders [before].hasSendMessage);
			Assert.Equal ("t-a", orders [before].orderid);
			Assert.Equal ("0", Count ("t-a"));
			// Checks counted; past 2 the order is marked 100 and its row deleted.
			gm.UpdatePayStr ("t-a", 1);
			gm.UpdatePayStr ("t-a", 1);
			Assert.Equal (2, orders [before].count);
			Assert.Equal ("2", Count ("t-a"));
			// The third check passes 2: the entry stays in the list with count 100 while its row
			// is deleted.
			gm.UpdatePayStr ("t-a", 1);
			Assert.Equal (100, orders [before].count);
			Assert.Equal ("001", orders [before].propid);
			Assert.Null (Count ("t-a"));
			// An unknown order id changes nothing.
			gm.UpdatePayStr ("t-none", 1);
			Assert.Equal (before + 2, orders.Count);
			gm.DeletePayStr ("t-b");
			Assert.DoesNotContain (orders, o => o.orderid == "t-b");
			Assert.Null (Count ("t-b"));
		} finally {
			gm.DeletePayStr ("t-a");
			gm.DeletePayStr ("t-b");
		}
	}

	[Fact]
	public void WhatTheGameWritesIsInTheSave () {
		Account a = gm.savedata.account;
		string name = a.nickname;
		int guide = a.guide, coin = a.coin, diamond = a.diamond, lv2 = gm.GetRoleSave (2).lv;
		string savedCoin = Save ("SELECT Coin AS v FROM Account");
		try {
			gm.SetNickName ("测试勇者");
			gm.SetGuide (1);
			// AddCoin changes memory only; the saved coins move just after SaveCoin.
			gm.AddCoin (7);
			Assert.Equal (savedCoin, Save ("SELECT Coin AS v FROM Account"));
			gm.SaveCoin ();
			Assert.Equal ((coin + 7).ToString (), Save ("SELECT Coin AS v FROM Account"));
			gm.MinusCoin (2);
			gm.AddDiamond (5);
			gm.MinusDiamond (1);
			// The expected money (coin+7-2, diamond+5-1) shows these buys leave the account totals
			// as they are.
			gm.BuyPlayer (2);
			gm.UpdatePlayer (2);
			gm.BuyEquip (3);
			Assert.Equal ("测试勇者|1|" + (coin + 5) + "|" + (diamond + 4),
				Save ("SELECT NickName||'|'||Guide||'|'||Coin||'|'||Diamond AS v FROM Account"));
			Assert.Equal ("2", Save ("SELECT Lv AS v FROM RoleSave WHERE ID=2"));
			Assert.Equal ("1", Save ("SELECT Lv AS v FROM EquipSave WHERE ID=3"));
		} finally {
			gm.savedata.equipsaves.RemoveAll (e => e.id == 3);
			Save ("DELETE FROM EquipSave WHERE ID=3");
			gm.GetRoleSave (2).lv = lv2;
			Save ("UPDATE RoleSave SET Lv=" + lv2 + " WHERE ID=2");
			a.coin = coin;
			// Coins go back through SaveCoin and diamonds through MinusDiamond of the difference,
			// so both memory and save return to the snapshot.
			gm.SaveCoin ();
			gm.MinusDiamond (a.diamond - diamond);
			gm.SetGuide (guide);
			gm.SetNickName (name);
		}
	}
}
