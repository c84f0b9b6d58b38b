using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

// One started game per test process, as in Unity the game's singletons live as long as the process.
// Rule tests share it; tests that need a fresh game run the host program with their own save folder.
[CollectionDefinition ("game")]
public class GameCollection : ICollectionFixture<StartedGame> {
}

public class StartedGame {
	public readonly StringWriter Log = new StringWriter ();

	public StartedGame () {
		Engine.Out = Log;
		Application.persistentDataPath = HostRun.NewSaveDir ();
		GameSetup.Register ();
		Engine.LoadScene ("start");
		Engine.Frame ();
		Engine.PressKey (KeyCode.Return);
		Engine.Run (0.1f);
	}

	public void Press (KeyCode key) {
		Engine.PressKey (key);
		Engine.Run (0.1f);
	}
}

public static class HostRun {
	public static string NewSaveDir () {
		string dir = Path.Combine (Path.GetTempPath (), "towertest-" + Guid.NewGuid ().ToString ("N"));
		Directory.CreateDirectory (dir);
		return dir;
	}

	// Runs the README's start command (the host program) with a key script; returns what it printed.
	public static string Run (string saveDir, string keys, string channel = null) {
		ProcessStartInfo psi = new ProcessStartInfo ("dotnet", "\"" + Path.Combine (AppContext.BaseDirectory, "Host.dll") + "\"");
		psi.WorkingDirectory = AppContext.BaseDirectory;
		psi.RedirectStandardInput = psi.RedirectStandardOutput = true;
		psi.StandardOutputEncoding = Encoding.UTF8;
		psi.Environment ["TOWER_SAVE_DIR"] = saveDir;
		psi.Environment ["GSDK_CHANNEL"] = channel ?? "localTV";
		using (Process p = Process.Start (psi)) {
			p.StandardInput.Write (keys.Replace ("\r", ""));
			p.StandardInput.Close ();
			string output = p.StandardOutput.ReadToEnd ();
			p.WaitForExit ();
			return output;
		}
	}

	// A save made by a first short run, then changed by the given SQL.
	public static string Seeded (params string[] sql) {
		string dir = NewSaveDir ();
		Run (dir, "enter\n");
		foreach (string s in sql) {
			Save (dir, s);
		}
		return dir;
	}

	// The host's screen prints, in order.
	public static string[] Screens (string output) {
		return output.Split ("== screen ==") [1..];
	}

	// One value from the save the host wrote.
	public static string Save (string saveDir, string sql) {
		SQLiteDB db = new SQLiteDB ();
		db.Open (Path.Combine (saveDir, "tower", "savedata.db"));
		SQLiteQuery q = new SQLiteQuery (db, sql);
		string value = q.Step () ? q.GetString ("v") : null;
		q.Release ();
		db.Close ();
		return value;
	}
}
