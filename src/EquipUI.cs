/*
 * Builds and drives an equipment panel. Init creates one equipinfo row for each entry in the local
 * equipment list, puts each row's TVBtn into a two-column ControlUITV grid, and caches the summary
 * Text fields. Show(true) reorders the shared equipment list, rebinds the rows in that order,
 * resets the scroll, and refreshes the rows and totals. Scrolling follows targetY: ChooseForce and
 * OnChooseItem set it, and FixedUpdate eases the list content toward it. Init must run before
 * Show, because Show and FixedUpdate use fields that Init sets.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class EquipUI : PanelBase
{
	/// <summary>
	/// Rows are created once in Init. Show rebinds them to new data instead of creating new ones.
	/// </summary>
	private List<equipinfoUI> uilist = new List<equipinfoUI>();
	/// <summary>
	/// Vertical scroll target for the list content, in steps of 114 per grid row.
	/// </summary>
	private int targetY;
	private ScrollRect rect;
	private Text normalcount;
	private Text supercount;
	private Text hp01;
	private Text hp02;
	private Text att01;
	private Text att02;
	private Text speed01;
	private Text speed02;

	private Text hp03;
	private Text hp04;
	private Text att03;
	private Text att04;
	private static EquipUI _instance;

	public static EquipUI GetInstance ()
	{
		// Creates the single instance on first call. Init still has to be called with the panel
		// transform before use.
		if (_instance == null) {
			_instance = new EquipUI ();
		}
		return _instance;
	}

	public void Init (Transform t)
	{
		transform = t;
		rect = t.FindChild ("playerlist").GetComponent <ScrollRect> ();
		MonoComponent mc = transform.gameObject.AddComponent<MonoComponent> ();
		mc.OnFixedUpdate = FixedUpdate;
		GameObject prefab = Resources.Load ("UI/equipinfo") as GameObject;
		Transform content = transform.FindChild ("playerlist/list");
		ControlUITV control = transform.GetComponent<ControlUITV> ();
		// Rows are the equipment count divided by two, rounded up. For example, 5 equips give 3
		// rows.
		control.YCount = Mathf.CeilToInt (GameManager.GetInstance ().localdata.equips.Count / 2f);
		control.XCount = 2;
		// Rounded up to an even length. With 5 equips the array holds 6, and the last slot stays
		// empty.
		control.buttons = new TVBtn[GameManager.GetInstance ().localdata.equips.Count + (GameManager.GetInstance ().localdata.equips.Count % 2 == 0 ? 0 : 1)];
		for (int i=0; i<GameManager.GetInstance().localdata.equips.Count; i++) {
			GameObject go = UnityEngine.Object.Instantiate (prefab) as GameObject;
			go.transform.SetParent (content);
			go.transform.localScale = Vector3.one;
			// Keeps the spawned x and y but sets z to 0.
			go.transform.localPosition = new Vector3 (go.transform.localPosition.x, go.transform.localPosition.y, 0);
			equipinfoUI ui = new equipinfoUI ();
			ui.Init (go.transform, GameManager.GetInstance ().localdata.equips [i]);
			uilist.Add (ui);
			TVBtn btn = go.transform.FindChild ("Button").GetComponent<TVBtn> ();
			control.buttons [i] = btn;
			btn.tvonchoose = OnChooseItem;
		}
		t.FindChild ("CloseBtn").GetComponent<Button> ().onClick.AddListener (Close);
		Transform total = t.FindChild ("Total");
		normalcount = total.FindChild ("count1").GetComponent<Text> ();
		supercount = total.FindChild ("count2").GetComponent<Text> ();
		hp01 = total.FindChild ("Hp01").GetComponent<Text> ();
		att01 = total.FindChild ("Att01").GetComponent<Text> ();
		speed01 = total.FindChild ("Speed01").GetComponent<Text> ();
		hp02 = total.FindChild ("Hp02").GetComponent<Text> ();
		att02 = total.FindChild ("Att02").GetComponent<Text> ();
		speed02 = total.FindChild ("Speed02").GetComponent<Text> ();

		hp03 = total.FindChild ("Hp03").GetComponent<Text> ();
		hp04 = total.FindChild ("Hp04").GetComponent<Text> ();
		att03 = total.FindChild ("Att03").GetComponent<Text> ();
		att04 = total.FindChild ("Att04").GetComponent<Text> ();
	}

	void FixedUpdate ()
	{
		if (Mathf.Abs (rect.content.localPosition.y - targetY) > 0.1f) {
			// Moves a fraction of the remaining distance each step, so the motion slows as it
			// nears the target. It stops once within 0.1. X is held at 565.
			rect.content.localPosition = Vector2.Lerp (rect.content.localPosition, new Vector2 (565, targetY), 5 * Time.deltaTime);
		}
	}




	public override void Show (bool b)
	{
		base.Show (b);
		if (b) {
			//装备栏
			List<EquipInfo> temp = GameManager.GetInstance ().localdata.equips;
			// Bubble pass: a swap happens only when an equip with a save record sits right before
			// one without. Equips with no save record end up first, and order inside each group is
			// kept.
			for (int j = 0; j<temp.Count; j++) {
				for (int i = 0; i<temp.Count-1-j; i++) {
					EquipSave save1 = GameManager.GetInstance ().GetEquipSave (temp [i].id);
					EquipSave save2 = GameManager.GetInstance ().GetEquipSave (temp [i + 1].id);
					if (save1 != null && save2 == null) {
						EquipInfo _temp = temp [i];
						temp [i] = temp [i + 1];
						temp [i + 1] = _temp;
					}
				}
			}
			// Relies on uilist having no more entries than the list built at Init.
			for (int i=0; i<uilist.Count; i++) {
				uilist [i].Init (uilist [i].transform, temp [i]);
			}
			ChooseForce (0);
			RefreshAll ();
		
		}
	}

	/// <summary>
	/// 刷新全部
	/// </summary>
	public void RefreshAll ()
	{
		foreach (equipinfoUI item in uilist) {
			item.Refresh ();
		}
		RefreshTotal ();
	}

	/// <summary>
	/// 刷新总界面
	/// </summary>
	public void RefreshTotal ()
	{
		normalcount.text = "普通装备数:" + GameManager.GetInstance ().GetNormalEquipCount ();
		supercount.text = "专属装备数:" + GameManager.GetInstance ().GetSuperCount ();
		// Each stat follows one pattern: zero is shown plain, and any other value is wrapped in a
		// rich-text color tag.
		if (SkillTotal.GetInstance ().playerhpupequip == 0) {
			hp01.text = "生命+" + SkillTotal.GetInstance ().playerhpupequip + "%";
		} else {
			hp01.text = "生命+<color=#03A8EE>" + SkillTotal.GetInstance ().playerhpupequip + "</color>%";
		}
		// Fixed HP adds the player-specific bonus to the shared all bonus.
		if (SkillTotal.GetInstance ().playerhpadd + SkillTotal.GetInstance ().allhpadd == 0) {
			hp03.text = "固定生命+" + (SkillTotal.GetInstance ().playerhpadd + SkillTotal.GetInstance ().allhpadd) + "";
		} else {
			hp03.text = "固定生命+<color=#03A8EE>" + (SkillTotal.GetInstance ().playerhpadd + SkillTotal.GetInstance ().allhpadd) + "</color>";
		}
		
		if (SkillTotal.GetInstance ().playerattupequip == 0) {
			att01.text = "攻击+" + SkillTotal.GetInstance ().playerattupequip + "%";
		} else {
			att01.text = "攻击+<color=#03A8EE>" + SkillTotal.GetInstance ().playerattupequip + "</color>%";
		}
		if (SkillTotal.GetInstance ().playerattadd + SkillTotal.GetInstance ().allattadd == 0) {
			att03.text = "固定攻击+" + (SkillTotal.GetInstance ().playerattadd + SkillTotal.GetInstance ().allattadd) + "";
		} else {
			att03.text = "固定攻击+<color=#03A8EE>" + (SkillTotal.GetInstance ().playerattadd + SkillTotal.GetInstance ().allattadd) + "</color>";
		}
		
		if (SkillTotal.GetInstance ().playerspeedupequip == 0) {
			// Speed is shown without a percent sign.
			speed01.text = "移动速度+" + SkillTotal.GetInstance ().playerspeedupequip;
		} else {
			speed01.text = "移动速度+<color=#03A8EE>" + SkillTotal.GetInstance ().playerspeedupequip + "</color>";
		}
		
		if (SkillTotal.GetInstance ().herohpupequip == 0) {
			hp02.text = "生命+" + SkillTotal.GetInstance ().herohpupequip + "%";
		} else {
			hp02.text = "生命+<color=#03A8EE>" + SkillTotal.GetInstance ().herohpupequip + "</color>%";
		}
		if (SkillTotal.GetInstance ().herohpadd + SkillTotal.GetInstance ().allhpadd == 0) {
			hp04.text = "固定生命+" + (SkillTotal.GetInstance ().herohpadd + SkillTotal.GetInstance ().allhpadd) + "";
		} else {
			hp04.text = "固定生命+<color=#03A8EE>" + (SkillTotal.GetInstance ().herohpadd + SkillTotal.GetInstance ().allhpadd) + "</color>";
		}
		
		if (SkillTotal.GetInstance ().heroattupequip == 0) {
			att02.text = "攻击+" + SkillTotal.GetInstance ().heroattupequip + "%";
		} else {
			att02.text = "攻击+<color=#03A8EE>" + SkillTotal.GetInstance ().heroattupequip + "</color>%";
		}
		if (SkillTotal.GetInstance ().heroattadd + SkillTotal.GetInstance ().allattadd == 0) {
			att04.text = "固定攻击+" + (SkillTotal.GetInstance ().heroattadd + SkillTotal.GetInstance ().allattadd) + "";
		} else {
			att04.text = "固定攻击+<color=#03A8EE>" + (SkillTotal.GetInstance ().heroattadd + SkillTotal.GetInstance ().allattadd) + "</color>";
		}
		
		if (SkillTotal.GetInstance ().herospeedupequip == 0) {
			speed02.text = "移动速度+" + SkillTotal.GetInstance ().herospeedupequip;
		} else {
			speed02.text = "移动速度+<color=#03A8EE>" + SkillTotal.GetInstance ().herospeedupequip + "</color>";
		}
	}


	private void ChooseForce (int btnIndex)
	{
		// Integer division truncates toward zero. ChooseForce(0) gives index (0-1)/2 = 0, so the
		// first branch applies and the list snaps to the top.
		int index = (btnIndex - 1) / 2;
		ControlUITV control = transform.GetComponent<ControlUITV> ();
		if (index - 1 <= 0) {
			// Sets the position directly, so the list jumps with no easing.
			rect.content.localPosition = new Vector2 (565, 0);
			targetY = 0;
		} else if (btnIndex > (control.buttons.Length - 6)) {
			rect.content.localPosition = new Vector2 (565, ((control.buttons.Length - 6) / 2 - 1) * 114);
			targetY = ((control.buttons.Length - 6) / 2 - 1) * 114;
		} else {
			rect.content.localPosition = new Vector2 (565, (index - 1) * 114);
			targetY = (index - 1) * 114;
		}
	}

	void OnChooseItem (object obj)
	{
		TVBtn btn = (TVBtn)obj;
		ControlUITV control = transform.GetComponent<ControlUITV> ();
		// Same clamping as ChooseForce, but only targetY changes, so FixedUpdate animates the
		// scroll. Example: IndexY 4 and btnIndex 8 with 20 buttons gives (4-1)*114 = 342.
		if (btn.IndexY - 1 <= 0) {
			targetY = 0;
		} else if (btn.btnIndex > (control.buttons.Length - 6)) {
			targetY = ((control.buttons.Length - 6) / 2 - 1) * 114;
		} else {
			targetY = (btn.IndexY - 1) * 114;
		}
	}

	void Close ()
	{
		// Hides the panel first, then passes focus to the "buttons" object.
		Show (false);
		UIControl.GetInstance ().changeUI (UIControl.GetInstance ().transform.FindChild ("buttons").gameObject);

	}
}
