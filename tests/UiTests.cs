using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// First-run naming, remote navigation, popup focus and guide 02.
// Naming and guide 02 run the host program on their own saves; the rest uses the shared game and
// gives the focus back to the page that had it.
[Collection ("game")]
public class UiTests {
	readonly StartedGame game;
	readonly List<string> clicks = new List<string> ();

	public UiTests (StartedGame game) {
		this.game = game;
	}

	static UIControl Ui { get { return UIControl.GetInstance (); } }

	static void Key (KeyCode key) {
		Engine.PressKey (key);
		Engine.Frame ();
	}

	// A popup of our own: x*y slots filled row by row with buttons named as given (null: empty slot); a click is recorded.
	ControlUITV Grid (int x, int y, params string[] names) {
		ControlUITV tv = new GameObject ("uitest").AddComponent<ControlUITV> ();
		tv.XCount = x;
		tv.YCount = y;
		tv.buttons = new TVBtn[names.Length];
		for (int i = 0; i < names.Length; i++) {
			if (names [i] != null) {
				string n = names [i];
				GameObject b = new GameObject (n);
				b.transform.SetParent (tv.transform);
				b.AddComponent<Button> ().onClick.AddListener (delegate { clicks.Add (n); });
				tv.buttons [i] = b.AddComponent<TVBtn> ();
			}
		}
		return tv;
	}

	static void Drop (ControlUITV tv) {
		Ui.closeUI (tv.gameObject);
		Object.Destroy (tv.gameObject);
	}

	[Fact]
	public void NamingRefusesEmptyAndBlockedNamesThenSavesTheNameAndGuide01Follows () {
		string dir = HostRun.NewSaveDir ();
		// OK on the empty field; OK on a blocked name (with a leading space, as the TV keyboard may give);
		// the random name, OK; guide 01's OK.
		string output = HostRun.Run (dir, "enter\nwait 1\ndown\ndown\nenter\nscreen\n" +
			"up\nup\ntype  管理员\ndown\ndown\nenter\nscreen\n" +
			"up\nenter\nscreen\ndown\nenter\nscreen\nenter\nscreen\n");
		string[] s = HostRun.Screens (output);
		Assert.Equal (5, s.Length);
		Assert.Contains ("notice01(Clone)/Text: 名字不能为空", s [0]);
		Assert.Contains ("> UI/NamePanel/1/OkBtn [focus]", s [0]);
		Assert.Contains ("notice01(Clone)/Text: 这个名字不能使用，请换一个", s [1]);
		Assert.Contains ("> UI/NamePanel/1/OkBtn [focus]", s [1]);
		string name = Regex.Match (s [2], @"UI/NamePanel/1/InputField: (.+)").Groups [1].Value;
		Assert.NotEqual ("", name);
		Assert.NotEqual (" 管理员", name);

		Assert.DoesNotContain ("UI/NamePanel", s [3]);
		Assert.Contains ("UI/AccountUI/NickName: " + name + "\n", s [3]);
		Assert.Contains ("> UI/guide01/OkBtn [focus]", s [3]);
		Assert.DoesNotContain ("UI/guide01", s [4]);
		Assert.Contains ("> UI/buttons/player [focus]", s [4]);
		Assert.Equal (name, HostRun.Save (dir, "SELECT NickName AS v FROM Account"));
		Assert.Equal ("1", HostRun.Save (dir, "SELECT Guide AS v FROM Account"));
	}

	[Fact]
	public void Guide02WaitsForTheMainPageUnlocksHero1OnceAndOpensTheHeroListOnHim () {
		string dir = HostRun.Seeded ("UPDATE Account SET TowerNum=48, Guide=1, NickName='勇者'");
		// Past floor 48 the 2 s poll asks for guide 02 after 60 s of play: first while the soldier list is
		// open, then back on the main page; its OK opens the hero list; back on the main page it stays shut.
		string output = HostRun.Run (dir, "enter\nwait 55\nenter\nwait 10\nscreen\nescape\nwait 3\nscreen\n" +
			"enter\nscreen\nescape\nwait 5\nscreen\n");
		string[] s = HostRun.Screens (output);
		Assert.Equal (4, s.Length);
		Assert.Contains ("UI/BuyPlayer01/title", s [0]);
		Assert.DoesNotContain ("UI/guide02", s [0]);
		Assert.Contains ("> UI/guide02/OkBtn [focus]", s [1]);
		// Hero 1 (cost 20) focused and buyable below his unlock floor 50: unlocked in memory.
		Assert.Contains ("status: tower 48,", s [2]);
		Assert.Contains ("> UI/BuyPlayer02/playerlist/list/heroinfo(Clone)/Button [focus]\n"
			+ "> UI/BuyPlayer02/playerlist/list/heroinfo(Clone)/Button/cost: 20\n", s [2]);
		Assert.DoesNotContain ("通过第50层解锁", s [2]);
		Assert.DoesNotContain ("UI/guide02", s [3]);
		Assert.Contains ("> UI/buttons/", s [3]);
		Assert.Equal ("1", HostRun.Save (dir, "SELECT Unlock AS v FROM HeroSave WHERE ID=1"));
	}

	[Fact]
	public void ArrowsMoveOnTheGridByOverridesWrapAndPastEmptySlots () {
		ControlUITV before = UIControl.NowShowControlUITV;
		TVBtn beforeBtn = before.nowBtn;
		ControlUITV grid = Grid (3, 3, "A", "B", null, "D", "E", "F", "G", "H", "I");
		TVBtn[] b = grid.buttons;
		b [4].gameObject.SetActive (false);
		b [5].canEndToEnd = b [8].canEndToEnd = true;
		b [0].AppointDownBtn = 9;
		try {
			Ui.addUI (grid.gameObject);
			Assert.Same (grid, UIControl.NowShowControlUITV);
			Assert.Equal ("A", grid.nowBtn.name);
			object[][] moves = {
				new object[] { 1, KeyCode.RightArrow, "B" },
				new object[] { 1, KeyCode.DownArrow, "I" },  // A's override
				new object[] { 2, KeyCode.RightArrow, "B" }, // empty slot, then the edge: stays
				new object[] { 2, KeyCode.DownArrow, "H" },  // hidden E stepped over
				new object[] { 7, KeyCode.LeftArrow, "G" },  // edge without canEndToEnd: stays
				new object[] { 9, KeyCode.RightArrow, "G" }, // wraps to the row's start
				new object[] { 6, KeyCode.UpArrow, "I" },    // wraps past the empty slot above
			};
			foreach (object[] m in moves) {
				grid.ChangeChooseBtn ((int)m [0]);
				Key ((KeyCode)m [1]);
				Assert.Equal (m [2], grid.nowBtn.name);
			}
			// The page under the popup did not take the keys.
			Assert.Same (beforeBtn, before.nowBtn);
		} finally {
			Drop (grid);
		}
		Assert.Same (before, UIControl.NowShowControlUITV);
	}

	[Fact]
	public void ReturnClicksOnlyTheFocusedButtonAndEscapeClicksAnActiveCloseBtn () {
		ControlUITV before = UIControl.NowShowControlUITV;
		int mark = game.Log.ToString ().Length;
		ControlUITV first = Grid (2, 1, "open", "other");
		ControlUITV second = Grid (1, 1, "ok"); // made later, so it updates later in the same frame
		first.buttons [0].GetComponent<Button> ().onClick.AddListener (delegate { Ui.addUI (second.gameObject); });
		try {
			Ui.addUI (first.gameObject);
			Key (KeyCode.Return);
			// The press opened the second popup and was not taken by it as well.
			Assert.Equal (new[] { "open" }, clicks);
			Assert.Same (second, UIControl.NowShowControlUITV);
			Key (KeyCode.Escape); // no CloseBtn: nothing
			Assert.Same (second, UIControl.NowShowControlUITV);
			Key (KeyCode.Return);
			Assert.Equal (new[] { "open", "ok" }, clicks);
		} finally {
			Drop (second);
			Drop (first);
		}
		Assert.DoesNotContain ("ControlUITV", game.Log.ToString ().Substring (mark));

		// The game's question: Escape is its CloseBtn (no). A plain message hides CloseBtn: Escape leaves it, Return closes it.
		NoticeUI notice = NoticeUI.GetInstance ();
		bool yes = false;
		try {
			notice.Refresh ("问题", delegate { yes = true; });
			Key (KeyCode.Escape);
			Assert.False (notice.transform.gameObject.activeSelf);
			Assert.False (yes);
			Assert.Same (before, UIControl.NowShowControlUITV);
			notice.Refresh ("消息");
			Key (KeyCode.Escape);
			Assert.True (notice.transform.gameObject.activeSelf);
			Key (KeyCode.Return);
			Assert.False (notice.transform.gameObject.activeSelf);
		} finally {
			if (notice.transform.gameObject.activeSelf) {
				notice.Show (false);
			}
		}
		Assert.Same (before, UIControl.NowShowControlUITV);
	}

	[Fact]
	public void PopupsTakeTheFocusInTurnAndGiveItBackToThePage () {
		ControlUITV before = UIControl.NowShowControlUITV;
		ShopUI shop = ShopUI.GetInstance ();
		NoticeUI notice = NoticeUI.GetInstance ();
		ControlUITV shopTv = shop.transform.GetComponent<ControlUITV> ();
		ControlUITV noticeTv = notice.transform.GetComponent<ControlUITV> ();
		GameObject stats = TotalUI.GetInstance ().transform.gameObject;
		try {
			shop.Show (true);
			shopTv.ChangeChooseBtn (2);
			notice.Refresh ("一");
			notice.Refresh ("二"); // again while open
			Assert.Same (noticeTv, UIControl.NowShowControlUITV);
			Ui.changeUI (stats); // a page change waits for the popups
			Assert.Same (noticeTv, UIControl.NowShowControlUITV);
			notice.Show (false);
			Assert.Same (shopTv, UIControl.NowShowControlUITV);
			Assert.Equal ("coin02", shopTv.nowBtn.name);
			Ui.closeUI (notice.transform.gameObject); // not open: nothing
			Assert.Same (shopTv, UIControl.NowShowControlUITV);
			shop.Show (false);
			Assert.Same (stats.GetComponent<ControlUITV> (), UIControl.NowShowControlUITV);
		} finally {
			if (notice.transform.gameObject.activeSelf) {
				notice.Show (false);
			}
			if (shop.transform.gameObject.activeSelf) {
				shop.Show (false);
			}
			Ui.changeUI (before.gameObject);
		}
		Assert.Same (before, UIControl.NowShowControlUITV);
	}
}
