using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// The UI root: sets up every panel, keeps which page and which popups have the remote
/// (NowShowControlUITV), the focus marker, short notices, red dots, the guides and the pieces shown
/// over units and towers (hp bars, damage, coins, tower number).
/// </summary>
public class UIControl
{
	public static ControlUITV NowShowControlUITV;
	public Transform transform;
	private GameObject nowPage;
	private List<GameObject> popups = new List<GameObject>();
	private Transform chooseMark;
	private float redtime;
	private bool listsReady;
	static UIControl _instance;

	public static UIControl GetInstance()
	{
		if (_instance == null) {
			_instance = new UIControl();
		}
		return _instance;
	}

	public void Init(Transform t)
	{
		transform = t;
		chooseMark = t.FindChild("choosemark");
		AccountUI.GetInstance().Init(t.FindChild("AccountUI"));
		ShopUI.GetInstance().Init(t.FindChild("ShopUI"));
		SpecialUI.GetInstance().Init(t.FindChild("SpecialUI"));
		SendHeroUI.GetInstance().Init(t.FindChild("SendHeroUI"));
		TopUI.GetInstance().Init(t.FindChild("TopUI"));
		TotalUI.GetInstance().Init(t.FindChild("TotalUI"));
		NoticeRewardUI.GetInstance().Init(t.FindChild("NoticeRewardUI"));
		NoticeUI.GetInstance().Init(t.FindChild("NoticeUI"));
		NamePanel.GetInstance().Init(t.FindChild("NamePanel"));

		Transform buttons = t.FindChild("buttons");
		buttons.FindChild("player").GetComponent<Button>().onClick.AddListener(delegate { OpenPage(BuyPlayer01.GetInstance()); });
		buttons.FindChild("hero").GetComponent<Button>().onClick.AddListener(delegate { OpenPage(BuyPlayer02.GetInstance()); });
		buttons.FindChild("equip").GetComponent<Button>().onClick.AddListener(delegate { OpenPage(EquipUI.GetInstance()); });
		buttons.FindChild("shop").GetComponent<Button>().onClick.AddListener(delegate { ShopUI.GetInstance().Show(true); });
		buttons.FindChild("top").GetComponent<Button>().onClick.AddListener(delegate { OpenPage(TopUI.GetInstance()); });
		buttons.FindChild("total").GetComponent<Button>().onClick.AddListener(delegate { OpenPage(TotalUI.GetInstance()); });
		t.FindChild("guide01/OkBtn").GetComponent<Button>().onClick.AddListener(EndGuide01);
		t.FindChild("guide02/OkBtn").GetComponent<Button>().onClick.AddListener(EndGuide02);
		t.gameObject.AddComponent<MonoComponent>().OnUpdate = Update;
	}

	private void Update()
	{
		// Coins and diamonds come in during play, so the red dots are checked every second.
		redtime += Time.deltaTime;
		if (redtime > 1f) {
			redtime = 0f;
			RefreshAllRed();
		}
	}

	private void OpenPage(PanelBase page)
	{
		// The lists are built from the tables and the save, which GameManager.Init loads after
		// this Init, so they are set up when one is first opened.
		if (!listsReady) {
			listsReady = true;
			BuyPlayer01.GetInstance().Init(transform.FindChild("BuyPlayer01"));
			BuyPlayer02.GetInstance().Init(transform.FindChild("BuyPlayer02"));
			EquipUI.GetInstance().Init(transform.FindChild("EquipUI"));
		}
		page.Show(true);
		changeUI(page.transform.gameObject);
	}

	/// <summary>
	/// Switches the page that has the remote; open popups keep it until they close.
	/// </summary>
	public void changeUI(GameObject page)
	{
		nowPage = page;
		if (popups.Count == 0) {
			Focus(page);
		}
	}

	/// <summary>
	/// A popup over the page takes the remote.
	/// </summary>
	public void addUI(GameObject popup)
	{
		popups.Remove(popup);
		popups.Add(popup);
		Focus(popup);
	}

	/// <summary>
	/// The remote goes back to the popup below, else to the page; a popup not open is ignored.
	/// </summary>
	public void closeUI(GameObject popup)
	{
		if (!popups.Remove(popup)) {
			return;
		}
		Focus(popups.Count > 0 ? popups[popups.Count - 1] : nowPage);
	}

	private void Focus(GameObject obj)
	{
		NowShowControlUITV = obj.GetComponent<ControlUITV>();
		NowShowControlUITV.Focus();
	}

	/// <summary>
	/// The shared focus marker, for buttons without their own "choose" highlight; null hides it.
	/// </summary>
	public void ChooseBtn(Transform t)
	{
		chooseMark.gameObject.SetActive(t != null);
		if (t != null) {
			chooseMark.position = t.position;
		}
	}

	/// <summary>
	/// A short message that fades out: green when something worked, red when not.
	/// </summary>
	public void Notice01(string s, bool success)
	{
		GameObject obj = Piece("UI/notice01", transform);
		Text text = obj.transform.FindChild("Text").GetComponent<Text>();
		text.text = s;
		text.color = success ? Color.green : Color.red;
		GameObject.Destroy(obj, 2.5f);
	}

	public void RefreshAllRed()
	{
		Transform buttons = transform.FindChild("buttons");
		buttons.FindChild("player/red").gameObject.SetActive(GameManager.GetInstance().isMoneyEnoughtoBuyplayer());
		buttons.FindChild("hero/red").gameObject.SetActive(GameManager.GetInstance().isMoneyEnoughtoBuyhero());
		buttons.FindChild("equip/red").gameObject.SetActive(GameManager.GetInstance().isMoneyEnoughtoBuyequip());
	}

	/// <summary>
	/// The tree-man summon popup.
	/// </summary>
	public void OpenSpecial()
	{
		SpecialUI.GetInstance().Show(true);
	}

	/// <summary>
	/// Guide 01: how the remote works.
	/// </summary>
	public void InitGuide01()
	{
		GameManager.GetInstance().guiding = true;
		GameObject guide = transform.FindChild("guide01").gameObject;
		guide.SetActive(true);
		addUI(guide);
	}

	private void EndGuide01()
	{
		GameObject guide = transform.FindChild("guide01").gameObject;
		guide.SetActive(false);
		closeUI(guide);
		GameManager.GetInstance().SetGuide(1);
		GameManager.GetInstance().guiding = false;
		changeUI(transform.FindChild("buttons").gameObject);
	}

	/// <summary>
	/// Guide 02: the first hero is unlocked and the hero list opened on him. It opens once, and only
	/// over the main page with nothing else guiding; until then the callers keep asking.
	/// </summary>
	public void InitGuide02()
	{
		if (GameManager.GetInstance().guiding || NowShowControlUITV == null
		    || NowShowControlUITV.transform != transform.FindChild("buttons")) {
			return;
		}
		GameManager.GetInstance().checkingguide02 = false;
		GameManager.GetInstance().guiding = true;
		GameManager.GetInstance().UnlockHero(1);
		GameObject guide = transform.FindChild("guide02").gameObject;
		guide.SetActive(true);
		addUI(guide);
	}

	private void EndGuide02()
	{
		GameObject guide = transform.FindChild("guide02").gameObject;
		guide.SetActive(false);
		closeUI(guide);
		// Still guiding here, so the list opens at its top; the focus goes to hero 1.
		OpenPage(BuyPlayer02.GetInstance());
		BuyPlayer02.GetInstance().transform.GetComponent<ControlUITV>().ChangeChooseBtn(1);
		GameManager.GetInstance().guiding = false;
	}

	public HpSlider InitHp(Transform anchor)
	{
		return Slider("UI/hp", anchor);
	}

	public HpSlider InitBossHp(Transform anchor)
	{
		return Slider("UI/bosshp", anchor);
	}

	public HpSlider InitTreeHp(Transform anchor)
	{
		return Slider("UI/treehp", anchor);
	}

	/// <summary>
	/// type 1: damage by a soldier, 2: by a hero or tree man.
	/// </summary>
	public void InitDamage(int type, Transform anchor, long amount)
	{
		GameObject obj = Piece("UI/damage" + type, null);
		obj.transform.position = anchor.position;
		obj.GetComponent<Text>().text = "-" + amount;
		GameObject.Destroy(obj, 1f);
	}

	public void InitCoin(Transform anchor, int count)
	{
		GameObject obj = Piece("UI/coin", null);
		obj.transform.position = anchor.position;
		obj.GetComponent<Text>().text = "+" + count;
		GameObject.Destroy(obj, 1.5f);
	}

	/// <summary>
	/// The tower's number, kept on the tower.
	/// </summary>
	public void InitNum(Transform anchor, int num)
	{
		GameObject obj = Piece("UI/num", anchor);
		obj.transform.localPosition = Vector3.zero;
		obj.GetComponent<Text>().text = "第" + num + "层";
	}

	private HpSlider Slider(string path, Transform anchor)
	{
		GameObject obj = Piece(path, null);
		obj.transform.position = anchor.position;
		HpSlider slider = obj.GetComponent<HpSlider>();
		slider.target = anchor;
		return slider;
	}

	// Pieces over units stay out of the UI root (parent null): they only follow the battle.
	private GameObject Piece(string path, Transform parent)
	{
		GameObject obj = GameObject.Instantiate(Resources.Load(path)) as GameObject;
		if (parent) {
			obj.transform.SetParent(parent);
			obj.transform.localScale = Vector3.one;
		}
		return obj;
	}
}
