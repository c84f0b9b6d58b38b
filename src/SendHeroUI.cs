/*
 * Displays a hero offer panel with stats, stars, description and the hero's equipment, and lets
 * the player buy that hero with diamonds. Init caches the child widgets and must run before
 * Refresh. Refresh picks the hero that ClickBuy later charges for. Both the purchase and the close
 * paths store the current run time in GameManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class SendHeroUI : PanelBase {
	private Hero hero;
	private Image heroicon;
	
	private Text costText;
	
	private  Text nameText;
	private  Text desText;
	private Text hpText;
	private  Text attText;
	private  Text speedText;
	private  Text skillText;
	
	
	private Image[] starsObj=new Image[5];
	static SendHeroUI _instance;
	public static SendHeroUI GetInstance() {
		if (_instance == null) {
			_instance = new SendHeroUI ();
		}
		return _instance;
	}
	public void Init(Transform t)
	{
		transform  = t;
		
		t.FindChild("CloseBtn").GetComponent<Button>().onClick.AddListener(Close);
		heroicon = t.FindChild("heroicon").GetComponent<Image>();
		costText = t.FindChild ("Button/cost").GetComponent<Text>();
		
		nameText = t.FindChild ("Name").GetComponent<Text>();
		desText= t.FindChild ("Des").GetComponent<Text>();
		hpText= t.FindChild ("Hp").GetComponent<Text>();
		attText= t.FindChild ("Att").GetComponent<Text>();
		speedText= t.FindChild ("Speed").GetComponent<Text>();
		skillText = t.FindChild ("Skill").GetComponent<Text>();


        Transform etrans = t.FindChild("equipinfo");
	    equipicon = etrans.FindChild("Icon").GetComponent<Image>();
	    equipdes = etrans.FindChild("des").GetComponent<Text>();
	    equipname = etrans.FindChild("Name").GetComponent<Text>();
		int i = 0;
		// Fills starsObj in child order, so the star container must hold at most five children,
		// the array's size.
		foreach (Transform trans in transform.FindChild("star")) {
			
			starsObj[i++]= trans.GetComponent<Image>();
		}


		
		t.FindChild ("Button").GetComponent<Button> ().onClick.AddListener(ClickBuy);
	}
	
	private Image equipicon;
	private Text equipdes;
	private Text equipname;

	public bool Refresh(int heroid)
	{
		// Random.Range with ints excludes 100, so 50 of the 100 possible values return false
		// without showing the panel, a 50% chance.
		if (Random.Range (0, 100) < 50) {
			return false;
		}
		Show (true);
		hero = GameManager.GetInstance().GetHero(heroid);
		
		costText.text= GameManager.GetInstance ().GetChsNum(hero.buycost);
		// Stats scale base values by lvupvalue and round down; for example, basehp 100 with
		// lvupvalue 1.5 gives 150.
		hpText.text = "生命"+Mathf.FloorToInt(hero.basehp*hero.lvupvalue);
		attText.text = "攻击"+Mathf.FloorToInt(hero.baseatt*hero.lvupvalue);
		speedText.text = "移动速度"+hero.basespeed;
		
		heroicon.sprite= GameManager.GetInstance().GetSprite("uiTex/icon/hero0"+hero.id);
		heroicon.SetNativeSize();
		
		costText.text = hero.buycost+string.Empty;
		nameText.text = hero.name+string.Empty;
		skillText.text = "<color=#FED100>天赋技能:</color><color=#00B3FE>"+hero.skilldes+"</color>";//天赋技能:
		desText.text = hero.des;
		
		// The first hero.star images turn white and the rest get zero alpha, hiding them. Their
		// parent then shifts left 14 units per extra star, so 3 stars put it at x 22.
		for (int i = 0; i < starsObj.Length; i++) {
			if ((i+1)<=hero.star) {
				starsObj[i].color = Color.white;
				
			}
			else{
				starsObj[i].color = new Color(48/255F,48/255F,48/255F,0);
			}
		}
		
		// SORT IT CENTER
		starsObj [0].transform.parent.localPosition = new Vector3 (50-14*(hero.star-1), -28);
		
		EquipInfo equip = GameManager.GetInstance().GetHeroEquip(heroid);
		equipicon.sprite = GameManager.GetInstance().GetSprite("uiTex/equip/icon/equip"+equip.icon);
		equipicon.SetNativeSize();
		equipname.text = equip.name;
		equipdes.text = equip.des;
		
		
		return true;
	}

	void ClickBuy( )
	{
		
		// A purchase needs the full price in diamonds. On success the cost is deducted before the
		// hero is granted, and then SkillTotal is refreshed.
		if (GameManager.GetInstance().savedata.account.diamond >= hero.buycost ) {
			
			
			
			GameManager.GetInstance().MinusDiamond(hero.buycost);
			GameManager.GetInstance().BuyHero(hero.id);
			
			SkillTotal.GetInstance().Refresh();
		
			UIControl.GetInstance().Notice01("招募成功", true);
			SoundManager.GetInstance().playSound ("buysuccess");
			Show (false);
			GameManager.GetInstance().towertimecounting = (int)Time.realtimeSinceStartup;
			
		} else {
			// This is the shortfall shown to the player; for example, a cost of 300 with 120
			// diamonds gives 180.
			int paycount = hero.buycost-GameManager.GetInstance().savedata.account.diamond;
			NoticeUI.GetInstance().Refresh(ShopUI.GetInstance().GetNoticeWord(PayType.Diamond,paycount) +"\n(还需要"+paycount+"钻石)",ShopUI.GetInstance().GetTargetAct(PayType.Diamond,paycount));
		}
	
		
		
	}
	void Close()
	{
		Show (false);
		// Stores whole seconds since startup, as ClickBuy does after a purchase.
		GameManager.GetInstance().towertimecounting = (int)Time.realtimeSinceStartup;
	}
	

	public override void Show (bool b)
	{
		base.Show (b);
		if (b) {
			UIControl.GetInstance ().addUI (transform.gameObject);
		} else {
			UIControl.GetInstance ().closeUI (transform.gameObject);
		}
	}
}
