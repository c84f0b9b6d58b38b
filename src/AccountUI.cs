/*
 * Panel singleton that shows the player's account. Init must run first: it binds the coin,
 * diamond, nickname and two count Text children, found by name under the given transform. After
 * that, Refresh copies coin, diamond and nickname from GameManager's save data, and the two count
 * methods write labelled totals that the caller supplies.
 */
using UnityEngine.UI;
using UnityEngine;

public class AccountUI : PanelBase
{
	private Text coinText;
	private Text diamondText;
	private Text nameText;
		
	private Text playercountText;	
	private Text herocountText;
			
	private static AccountUI _instance;
	public AccountUI(){
	}
	/// <summary>
	/// Creates the one shared instance on the first call.
	/// </summary>
	public static AccountUI GetInstance()
	{
		if (_instance == null) {
			_instance = new AccountUI();
		}
		return _instance;
	}
	
	
	public void Init(Transform t)
	{
		transform = t;
		
		coinText = t.FindChild("coin").GetComponent<Text>();
		diamondText = t.FindChild("diamond").GetComponent<Text>();
				
		playercountText = t.FindChild("playercount").GetComponent<Text> ();	
		herocountText = t.FindChild ("herocount").GetComponent<Text> ();
		
		nameText=t.FindChild("NickName").GetComponent<Text>();
		
	}
	
	//不使用在线接口，刷新玩家帐户
	public void Refresh ()
	{
		coinText.text = GameManager.GetInstance ().savedata.account.coin + "";
		diamondText.text = GameManager.GetInstance ().savedata.account.diamond + "";
		nameText.text=GameManager.GetInstance ().savedata.account.nickname;
	}
	
	public void RefreshPlayerCount(int count){
		playercountText.text="士兵数:"+count+"";
	}
	public void RefreshHeroCount(int count){
		herocountText.text="英雄数:"+count+"";
	}	
	
}
