/*
 * Builds the "main" scene's UI tree and registers the UI prefab factories, so that scripts which
 * look children up by name find them. Build makes the root "UI", the account labels, the main
 * button row, every page and popup, the naming panel and the shared focus marker. Pages get a
 * hidden ControlUITV through Page. RegisterPrefabs gives Engine one factory per prefab path, and
 * each call builds a fresh, unparented tree. Every object comes from Node: Label adds a Text, Pic
 * adds an Image, and Btn stacks Image, Button and TVBtn. Grid then sets a page's remote grid size
 * and its button order.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's UI in place of the scene's and prefabs' art: the "UI" hierarchy of scene "main" with
/// every page and popup, and the UI prefabs (list cards, hp bars, floating numbers, notices), each
/// with exactly the children and components the scripts look up. Art is blank; captions are set so
/// the host's screen reads well.
/// </summary>
public static class MainUi
{
	/// <summary>
	/// Objects are not positioned apart from the main buttons; children go under their parent in
	/// the order of the calls here.
	/// </summary>
	public static void Build()
	{
		Transform ui = Node("UI", null).transform;

		Transform account = Node("AccountUI", ui).transform;
		// Each label starts with empty text and is found by its name.
		foreach (string n in new string[] { "NickName", "coin", "diamond", "playercount", "herocount" }) {
			Label(n, account, "");
		}

		// Main page: opens the lists, the shop, the leaderboard and the stats.
		GameObject main = Node("buttons", ui);
		TVBtn player = Btn("player", main.transform, "士兵");
		TVBtn hero = Btn("hero", main.transform, "英雄");
		TVBtn equip = Btn("equip", main.transform, "装备");
		// Each of the first three buttons gets a "red" badge with a caption, created hidden.
		foreach (TVBtn b in new TVBtn[] { player, hero, equip }) {
			Image red = Pic("red", b.transform);
			Label("Text", red.transform, "可购买");
			red.gameObject.SetActive(false);
		}
		// The order of this array is the focus order: ControlUITV.SetIndex gives entry i the
		// btnIndex i+1, IndexX i % XCount and IndexY i / XCount, so "shop" is btnIndex 4 at (3,
		// 0).
		TVBtn[] mainBtns = { player, hero, equip, Btn("shop", main.transform, "商城"), Btn("top", main.transform, "排行榜"), Btn("total", main.transform, "统计") };
		for (int i = 0; i < mainBtns.Length; i++) {
			// Spaced 150 apart around x 0: -375, -225, -75, 75, 225, 375 at y -300.
			mainBtns[i].transform.localPosition = new Vector3(-375 + 150 * i, -300, 0);
			// With canEndToEnd, Move wraps. Pressing right on "total" (x 5) gives x 6, which wraps
			// to (6 + 6) % 6 = 0, so the focus moves to "player".
			mainBtns[i].canEndToEnd = true;
		}
		// "buttons" is not built by Page, so Grid adds its ControlUITV, and this page stays
		// active.
		Grid(main, 6, 1, mainBtns);

		// List pages: their scripts fill the grid with the cards.
		ListPage(ui, "BuyPlayer01", "士兵招募");
		ListPage(ui, "BuyPlayer02", "英雄招募");
		// ListPage returns the page, so "Total" and its labels go under EquipUI.
		Transform total = Node("Total", ListPage(ui, "EquipUI", "装备").transform).transform;
		foreach (string n in new string[] { "count1", "count2", "Hp01", "Att01", "Speed01", "Hp02", "Att02", "Speed02", "Hp03", "Hp04", "Att03", "Att04" }) {
			Label(n, total, "");
		}

		GameObject top = Page(ui, "TopUI", "排行榜");
		// Block "01" has 3 rows and "02" has 10, each row's "Text" preset to its rank number.
		Rows(top.transform, "01", "前三名", 3);
		Rows(top.transform, "02", "我的排名", 10);
		// ControlUITV's Escape looks for a direct child named "CloseBtn" and clicks it, so each
		// close button must keep that name and stay directly under its page.
		Grid(top, 1, 1, Btn("CloseBtn", top.transform, "返回"));

		GameObject stats = Page(ui, "TotalUI", "生涯统计");
		foreach (string n in new string[] { "killmonster", "killboss", "toprank", "treecount", "player01", "player02", "player03", "hero01", "hero02", "hero03" }) {
			Label(n, stats.transform, "");
		}
		Grid(stats, 1, 1, Btn("CloseBtn", stats.transform, "返回"));

		// Popups.
		GameObject shop = Page(ui, "ShopUI", "商城");
		Pic("budanback", shop.transform);
		// The 3 x 3 grid is filled row by row: coins on row 0, diamonds on row 1, then "1Btn",
		// "BudanBtn" and CloseBtn. Down from coin02 at (1, 0) lands on diamond02 at (1, 1).
		Grid(shop, 3, 3,
			Btn("coin01", shop.transform, "10000金币 (5元)"), Btn("coin02", shop.transform, "21000金币 (10元)"), Btn("coin03", shop.transform, "44000金币 (20元)"),
			Btn("diamond01", shop.transform, "50钻石 (5元)"), Btn("diamond02", shop.transform, "110钻石 (10元)"), Btn("diamond03", shop.transform, "240钻石 (20元)"),
			Btn("1Btn", shop.transform, "测试商品 (1元)"), Btn("BudanBtn", shop.transform, "补单"), Btn("CloseBtn", shop.transform, "关闭"));

		GameObject special = Page(ui, "SpecialUI", "召唤树人");
		Label("Des", special.transform, "花2元召唤强大的树人助战，最多同时召唤2个");
		Grid(special, 2, 1, Btn("Button", special.transform, "召唤 (2元)"), Btn("CloseBtn", special.transform, "关闭"));

		GameObject send = Page(ui, "SendHeroUI", "英雄助阵");
		Pic("heroicon", send.transform);
		foreach (string n in new string[] { "Name", "Des", "Hp", "Att", "Speed", "Skill" }) {
			Label(n, send.transform, "");
		}
		Stars(send.transform);
		Transform einfo = Node("equipinfo", send.transform).transform;
		Pic("Icon", einfo);
		Label("Name", einfo, "");
		Label("des", einfo, "");
		TVBtn buy = Btn("Button", send.transform, "招募");
		// The recruit price label sits inside the button.
		Label("cost", buy.transform, "");
		Grid(send, 2, 1, buy, Btn("CloseBtn", send.transform, "关闭"));

		GameObject reward = Page(ui, "NoticeRewardUI", "打开宝箱，获得钻石");
		Label("count", reward.transform, "");
		Grid(reward, 1, 1, Btn("YesBtn", reward.transform, "确定"));

		GameObject guide01 = Page(ui, "guide01", "新手指引");
		Label("Text", guide01.transform, "遥控器方向键：移动选择\n确认键：打开、招募、升级、购买\n返回键：关闭界面\n士兵和英雄会自动出战，爬塔打怪赚金币！");
		Grid(guide01, 1, 1, Btn("OkBtn", guide01.transform, "知道了"));

		GameObject guide02 = Page(ui, "guide02", "英雄指引");
		Label("Text", guide02.transform, "怪物越来越强了！\n英雄已为你解锁，快去英雄界面用钻石招募他吧！");
		Grid(guide02, 1, 1, Btn("OkBtn", guide02.transform, "去招募"));

		GameObject notice = Page(ui, "NoticeUI", "提示");
		Label("Text", notice.transform, "");
		Grid(notice, 2, 1, Btn("YesBtn", notice.transform, "确定"), Btn("CloseBtn", notice.transform, "取消"));

		// First-run naming, on page "1".
		GameObject naming = Node("NamePanel", ui);
		// NamePanel.Init looks up "1/InputField", "1/RandomBtn" and "1/OkBtn", so this level and
		// these names must stay.
		GameObject page1 = Node("1", naming.transform);
		Label("title", page1.transform, "请给你的勇士起个名字");
		// With a null caption there is no "Text" child; Program.Print shows the field's text
		// instead.
		TVBtn field = Btn("InputField", page1.transform, null);
		field.btntype = TVBtn.btnType.INPUT;
		field.gameObject.AddComponent<InputField>();
		// One column and three rows: down goes from the field to RandomBtn to OkBtn. canEndToEnd
		// is not set, so down on OkBtn stays where it is.
		Grid(page1, 1, 3, field, Btn("RandomBtn", page1.transform, "随机名字"), Btn("OkBtn", page1.transform, "确定"));
		// The whole panel starts hidden. Its ControlUITV sits on page "1", not on "NamePanel".
		naming.SetActive(false);

		// The shared focus marker for buttons without their own "choose" highlight.
		Pic("choosemark", ui).gameObject.SetActive(false);
	}

	/// <summary>
	/// Called from GameSetup.Register; each delegate builds a new object every time the prefab is
	/// created.
	/// </summary>
	public static void RegisterPrefabs()
	{
		Engine.RegisterPrefab("UI/playerinfo", delegate { return Card("playerinfo", false); });
		Engine.RegisterPrefab("UI/heroinfo", delegate { return Card("heroinfo", true); });
		Engine.RegisterPrefab("UI/equipinfo", EquipCard);
		Engine.RegisterPrefab("UI/hp", delegate { return Bar("hp"); });
		Engine.RegisterPrefab("UI/bosshp", delegate { return Bar("bosshp"); });
		Engine.RegisterPrefab("UI/treehp", delegate { return Bar("treehp"); });
		Engine.RegisterPrefab("UI/damage1", delegate { return Damage("damage1", Color.white); });
		Engine.RegisterPrefab("UI/damage2", delegate { return Damage("damage2", Color.yellow); });
		Engine.RegisterPrefab("UI/coin", delegate {
			Text t = Label("coin", null, "");
			t.color = Color.yellow;
			t.gameObject.AddComponent<flowItem>().speed = 2f;
			t.gameObject.AddComponent<TweenAlpha>().waittime = 0.5f;
			return t.gameObject;
		});
		Engine.RegisterPrefab("UI/num", delegate { return Label("num", null, "").gameObject; });
		Engine.RegisterPrefab("UI/notice01", delegate {
			Image back = Pic("notice01", null);
			back.gameObject.AddComponent<TweenAlpha>().waittime = 1f;
			Label("Text", back.transform, "").gameObject.AddComponent<TweenAlpha>().waittime = 1f;
			return back.gameObject;
		});
	}

	// A soldier card (UI/playerinfo) or a hero card (UI/heroinfo).
	static GameObject Card(string name, bool hero)
	{
		GameObject card = Node(name, null);
		foreach (string n in new string[] { "Name", "Lv", "Hp", "Att", "Speed", "Duration" }) {
			Label(n, card.transform, "");
		}
		Pic("Icon", card.transform);
		Stars(card.transform);
		// The "max" caption starts hidden.
		Label("max", card.transform, "已满级").gameObject.SetActive(false);
		if (hero) {
			Label("Des", card.transform, "");
			Label("Skill", card.transform, "");
			Label("locktext", card.transform, "");
		}
		CardButton(card.transform);
		// FindChild finds the "Button" that CardButton has just made, so "buy" becomes its fourth
		// child, after "cost", "Image" and "choose".
		Pic("buy", card.transform.FindChild("Button"));
		return card;
	}

	static GameObject EquipCard()
	{
		GameObject card = Node("equipinfo", null);
		Label("Name", card.transform, "");
		Pic("Icon", card.transform);
		Pic("di", card.transform);
		Pic("namedi", card.transform);
		Label("des", card.transform, "");
		// "target" and "have" start hidden.
		Label("target", card.transform, "").gameObject.SetActive(false);
		Label("have", card.transform, "已拥有").gameObject.SetActive(false);
		CardButton(card.transform);
		return card;
	}

	// The card's buy button: price, coin/diamond icon and its own focus highlight.
	static void CardButton(Transform card)
	{
		TVBtn btn = Btn("Button", card, null);
		Label("cost", btn.transform, "");
		Pic("Image", btn.transform);
		// The button's own highlight, created hidden.
		Pic("choose", btn.transform).gameObject.SetActive(false);
	}

	static GameObject Bar(string name)
	{
		// A black back with a red "fill" child; HpSlider.SetValue scales the fill's x by the
		// clamped share, so 0.25 gives a quarter width.
		Image back = Pic(name, null);
		back.color = Color.black;
		back.gameObject.AddComponent<HpSlider>();
		Pic("fill", back.transform).color = Color.red;
		return back.gameObject;
	}

	static GameObject Damage(string name, Color color)
	{
		Text t = Label(name, null, "");
		t.color = color;
		// The text grows from scale 1 to 1.5 and fades after its 0.3 wait.
		TweenScale scale = t.gameObject.AddComponent<TweenScale>();
		scale.start = 1f;
		scale.to = 1.5f;
		t.gameObject.AddComponent<TweenAlpha>().waittime = 0.3f;
		return t.gameObject;
	}

	// A page or popup: starts hidden, has a title and the remote focus (ControlUITV).
	static GameObject Page(Transform ui, string name, string title)
	{
		GameObject page = Node(name, ui);
		Label("title", page.transform, title);
		// An empty array means ControlUITV never meets a null buttons before Grid runs. If Grid is
		// never called, Focus finds no button and passes null to UIControl.ChooseBtn.
		page.AddComponent<ControlUITV>().buttons = new TVBtn[0];
		page.SetActive(false);
		return page;
	}

	static GameObject ListPage(Transform ui, string name, string title)
	{
		GameObject page = Page(ui, name, title);
		GameObject list = Node("playerlist", page.transform);
		// The card prefabs are meant to go under "list", the ScrollRect's content.
		list.AddComponent<ScrollRect>().content = Node("list", list.transform).transform;
		// This CloseBtn is not put in any grid, so the remote reaches it only through Escape.
		Btn("CloseBtn", page.transform, "返回");
		return page;
	}

	// A leaderboard block: title and a grid of rows (rank, name, floor, background).
	static void Rows(Transform top, string name, string title, int count)
	{
		Transform block = Node(name, top).transform;
		Label("title", block, title);
		Transform grid = Node("grid", block).transform;
		for (int i = 1; i <= count; i++) {
			Transform row = Node("row" + i, grid).transform;
			Label("Text", row, i + "");
			Label("name", row, "");
			Label("num", row, "");
			Pic("Image", row);
		}
	}

	static void Stars(Transform parent)
	{
		Transform star = Node("star", parent).transform;
		for (int i = 1; i <= 5; i++) {
			Pic("star" + i, star);
		}
	}

	static void Grid(GameObject page, int x, int y, params TVBtn[] buttons)
	{
		ControlUITV control = page.GetComponent<ControlUITV>();
		// Reuses the component that Page added; on other objects it adds one.
		if (control == null) {
			control = page.AddComponent<ControlUITV>();
		}
		control.XCount = x;
		control.YCount = y;
		// A new array reference makes ControlUITV.SetIndex re-index on its next call, because it
		// compares references.
		control.buttons = buttons;
	}

	// A remote button: Image, Button and TVBtn, with an optional caption child "Text".
	static TVBtn Btn(string name, Transform parent, string caption)
	{
		Image img = Pic(name, parent);
		img.gameObject.AddComponent<Button>();
		if (caption != null) {
			Label("Text", img.transform, caption);
		}
		// TVBtn goes on last, after the Image and the Button.
		return img.gameObject.AddComponent<TVBtn>();
	}

	static Text Label(string name, Transform parent, string text)
	{
		Text t = Node(name, parent).AddComponent<Text>();
		t.text = text;
		return t;
	}

	static Image Pic(string name, Transform parent)
	{
		return Node(name, parent).AddComponent<Image>();
	}

	static GameObject Node(string name, Transform parent)
	{
		GameObject obj = new GameObject(name);
		// A null parent leaves the object at the scene root.
		if (parent != null) {
			obj.transform.SetParent(parent);
		}
		return obj;
	}
}
