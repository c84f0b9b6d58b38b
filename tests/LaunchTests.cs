using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

// The launch through the README's start command on a fresh save folder.
public class LaunchTests {
	static string Status (string output) {
		return Regex.Match (output, @"status: tower \d+, coins \d+, diamonds \d+").Value;
	}

	[Fact]
	public void LaunchMakesAndSeedsTheSaveCountsNewDaysAndKeepsWhatWasWritten () {
		string dir = HostRun.NewSaveDir ();
		string first = HostRun.Run (dir, "enter\nscreen\nwait 40\n");
		Assert.True (File.Exists (Path.Combine (dir, "tower", "savedata.db")));
		Assert.Equal ("status: tower 0, coins 0, diamonds 20", Status (first));
		// Rows seeded from data.db: 6 roles, 9 heroes, 70 AI ranks; the bundled soldier keeps level 1.
		Assert.Equal ("6", HostRun.Save (dir, "SELECT COUNT(*) AS v FROM RoleSave"));
		Assert.Equal ("1", HostRun.Save (dir, "SELECT SUM(Lv) AS v FROM RoleSave"));
		Assert.Equal ("9", HostRun.Save (dir, "SELECT COUNT(*) AS v FROM HeroSave WHERE Lv=0 AND Unlock=0"));
		Assert.Equal ("70", HostRun.Save (dir, "SELECT COUNT(*) AS v FROM Rank WHERE Name<>''"));
		Assert.Equal ("900", HostRun.Save (dir, "SELECT Num AS v FROM Rank WHERE ID=1"));
		Assert.Equal ("1", HostRun.Save (dir, "SELECT TotalDay AS v FROM Account"));
		Assert.NotNull (HostRun.Save (dir, "SELECT LoginDate AS v FROM Account"));
		string tower = HostRun.Save (dir, "SELECT TowerNum AS v FROM Account");
		string coin = HostRun.Save (dir, "SELECT Coin AS v FROM Account");
		string today = HostRun.Save (dir, "SELECT TodayCoin AS v FROM Account");
		Assert.NotEqual ("0", tower);
		Assert.NotEqual ("0", today);

		// Same day: no new day counted, today's coins kept; the climb written by the first start is loaded back.
		string second = HostRun.Run (dir, "enter\nscreen\n");
		Assert.Equal ("status: tower " + tower + ", coins " + coin + ", diamonds 20", Status (second));
		Assert.Equal ("1", HostRun.Save (dir, "SELECT TotalDay AS v FROM Account"));
		Assert.Equal (today, HostRun.Save (dir, "SELECT TodayCoin AS v FROM Account"));

		// Next day, on an older save missing rows: a day counted, today's coins reset,
		// missing role and hero rows seeded at level 0, a non-empty leaderboard left alone.
		HostRun.Save (dir, "UPDATE Account SET LoginDate='" + DateTime.Now.AddDays (-1).ToString () + "'");
		HostRun.Save (dir, "DELETE FROM RoleSave WHERE ID=6");
		HostRun.Save (dir, "DELETE FROM HeroSave WHERE ID=9");
		HostRun.Save (dir, "DELETE FROM Rank WHERE ID>1");
		HostRun.Run (dir, "enter\n");
		Assert.Equal ("2", HostRun.Save (dir, "SELECT TotalDay AS v FROM Account"));
		Assert.Equal ("0", HostRun.Save (dir, "SELECT TodayCoin AS v FROM Account"));
		Assert.Equal ("0", HostRun.Save (dir, "SELECT Lv AS v FROM RoleSave WHERE ID=6"));
		Assert.Equal ("0", HostRun.Save (dir, "SELECT Unlock AS v FROM HeroSave WHERE ID=9"));
		Assert.Equal ("1", HostRun.Save (dir, "SELECT COUNT(*) AS v FROM Rank"));
	}
}
