using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The console host: starts the game and takes the remote's keys from standard input, one command a line
/// (up down left right enter escape, type TEXT, wait SECONDS, screen); end of input quits.
/// </summary>
public static class Program {
	public static void Main () {
		Application.persistentDataPath = Environment.GetEnvironmentVariable ("TOWER_SAVE_DIR") ?? "./save";
		GameSetup.Register ();
		Engine.LoadScene ("start");
		Engine.Frame ();
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine ()) != null) {
			string[] cmd = line.Trim ().Split (' ', 2);
			switch (cmd [0]) {
			case "up": Press (KeyCode.UpArrow); break;
			case "down": Press (KeyCode.DownArrow); break;
			case "left": Press (KeyCode.LeftArrow); break;
			case "right": Press (KeyCode.RightArrow); break;
			case "enter": Press (KeyCode.Return); break;
			case "escape": Press (KeyCode.Escape); break;
			case "type": Type (cmd.Length > 1 ? cmd [1] : string.Empty); break;
			case "wait": Engine.Run (float.Parse (cmd [1], CultureInfo.InvariantCulture)); break;
			case "screen": PrintScreen (); break;
			case "": break;
			default: Engine.Out.WriteLine ("unknown command: " + line); break;
			}
		}
		Engine.Out.Flush ();
	}

	// The key counts in the next frame only; a few more frames let the UI settle.
	static void Press (KeyCode key) {
		Engine.PressKey (key);
		for (int i = 0; i < 5; i++) {
			Engine.Frame ();
		}
	}

	// As the TV's on-screen keyboard would: the text goes into the focused button's input field.
	static void Type (string text) {
		TVBtn btn = UIControl.NowShowControlUITV != null ? UIControl.NowShowControlUITV.nowBtn : null;
		InputField field = btn ? btn.GetComponent<InputField> () : null;
		if (field) {
			field.text = text;
		} else {
			Engine.Out.WriteLine ("(no input field focused)");
		}
		Engine.Frame ();
	}

	static void PrintScreen () {
		GameObject root = GameObject.Find ("UI") ?? GameObject.Find ("Canvas");
		Engine.Out.WriteLine ("== screen ==");
		if (root) {
			TVBtn focus = UIControl.NowShowControlUITV != null ? UIControl.NowShowControlUITV.nowBtn : null;
			Print (root.transform, root.name, focus ? focus.transform : null, false);
		}
		if (root && root.name == "UI") {
			GameManager gm = GameManager.GetInstance ();
			Engine.Out.WriteLine ("status: tower " + gm.towernum + ", coins " + gm.savedata.account.coin + ", diamonds " + gm.savedata.account.diamond
				+ ", soldiers " + gm.playerList.Count + ", heroes " + gm.heroList.Count + ", tree men " + gm.TreeManCount);
		}
		Engine.Out.WriteLine ("== end ==");
	}

	// Visible texts under t with their paths; "> " marks the focused button and the texts in it.
	static void Print (Transform t, string path, Transform focus, bool inFocus) {
		if (!t.gameObject.activeInHierarchy) {
			return;
		}
		if (t == focus) {
			inFocus = true;
			Engine.Out.WriteLine ("> " + path + " [focus]");
		}
		Text text = t.GetComponent<Text> ();
		InputField field = t.GetComponent<InputField> ();
		string s = text ? text.text : field ? field.text : null;
		if (!string.IsNullOrEmpty (s)) {
			Engine.Out.WriteLine ((inFocus ? "> " : "  ") + path + ": " + s.Replace ("\n", " / "));
		}
		for (int i = 0; i < t.childCount; i++) {
			Transform c = t.GetChild (i);
			Print (c, path + "/" + c.name, focus, inFocus);
		}
	}
}
