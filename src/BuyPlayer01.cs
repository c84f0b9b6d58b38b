/*
 * Scrollable two-column list of roles for sale. Init builds one playerinfo entry per role in
 * GameManager's local data and lays them out in a grid. It registers each entry's TVBtn with the
 * ControlUITV navigation controller and hooks FixedUpdate through an added MonoComponent. Show
 * refreshes all entries and, outside guiding, selects the next role and jumps the list to it.
 * Selecting a button later only moves targetY, and FixedUpdate eases the list content toward it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;


public class BuyPlayer01 : PanelBase
{
	private List<playerinfoUI> uilist = new List<playerinfoUI>();
	private int targetY ;
	private ScrollRect rect;
	private static BuyPlayer01 _instance;
	public BuyPlayer01()
	{
	}
	public static BuyPlayer01 GetInstance()
	{
		if (_instance == null) {
			_instance = new BuyPlayer01();
		}
		return _instance;
	}
	
	public void Init(Transform t)
	{
		transform = t;
		MonoComponent mono = transform.gameObject.AddComponent<MonoComponent> ();	
		mono.OnFixedUpdate = FixedUpdate;
		rect = t.FindChild ("playerlist").GetComponent<ScrollRect> ();
		
		GameObject modelui = Resources.Load ("UI/playerinfo")as GameObject;			
		Transform target = transform.FindChild ("playerlist/list");
		
		ControlUITV control = transform.GetComponent<ControlUITV> ();//控件管理类	
		// Two buttons per row, rounded up, so 5 roles give 3 rows.
		control.YCount = Mathf.CeilToInt ((float)GameManager.GetInstance ().localdata.roles.Count/2);
		control.XCount = 2;
		
		control.buttons = new TVBtn[GameManager.GetInstance ().localdata.roles.Count];
		for (int i=0; i< GameManager.GetInstance ().localdata.roles.Count; i++) {			
			GameObject obj = GameObject.Instantiate(modelui) as GameObject;
			obj.transform.SetParent(target);
			obj.transform.localScale = Vector3.one;
			
			// Odd indexes go in the right column (x 360) and even ones in the left (x -150), and
			// each row sits 136 lower; index 3 lands at (360, -136).
			obj.transform.localPosition = ((i%2==1)?(Vector3.right*360):(Vector3.right*-150))+ Vector3.down*(i/2)*136;
			
			playerinfoUI ui = new playerinfoUI();
			ui.Init(obj.transform, GameManager.GetInstance().localdata.roles[i]);
			
			uilist.Add(ui);
			
			TVBtn btn= obj.transform.FindChild("Button").GetComponent<TVBtn>();
			control.buttons[i]=btn;
			btn.tvonchoose = OnChooseItem;
		}
		
		t.FindChild("CloseBtn").GetComponent<Button>().onClick.AddListener(Close);	
	}
	
	private void FixedUpdate(){		
		// Eases the content toward x -106 and targetY until it is within 0.1; inside the fixed
		// step, Time.deltaTime gives the fixed step length.
		if (Mathf.Abs (rect.content.localPosition.y - targetY) > 0.1f) {
			rect.content.localPosition = Vector2.Lerp (rect.content.localPosition, new Vector2 (-106, targetY), 5 * Time.deltaTime);
		}
	}
	
	
	private void Close(){
		Show(false);
		UIControl.GetInstance().changeUI(UIControl.GetInstance().transform.FindChild("buttons").gameObject);
	}
	
	public override void Show (bool b)
	{
		base.Show (b);		
		if (b) {
			RefreshAll();					
			if(!GameManager.GetInstance().guiding){
				int i=GameManager.GetInstance().getNextPlayerID();
				// A zero ID is treated as the last role, so the selection falls on the final
				// button; ChangeChooseBtn takes this 1-based value while ChooseForce gets i-1.
				if(i==0){
					i=GameManager.GetInstance ().localdata.roles.Count;
				}					
				transform.GetComponent<ControlUITV>().ChangeChooseBtn(i);	
				ChooseForce(i-1);
			
			}else{			
				targetY=205;
				rect.content.localPosition = new Vector2 (-106, 205);
			}
			
		}
		
	}
	
	public void RefreshAll(){
		foreach (playerinfoUI item in uilist) {
			item.Refresh ();
		}
	}
	
	private void ChooseForce(int btnIndex){ 
		// Row of the button: btnIndex 7 gives (7-1)/2 = 3. Rows up to 1 keep the list at the top
		// (205), and each further row adds 136, one row less near the end; with 10 buttons, 7
		// gives 205+2*136 = 477.
		int curindex=(btnIndex-1)/2 ;	
		ControlUITV control = transform.GetComponent<ControlUITV> ();//控件管理类	
		if(curindex-1<=0){
			targetY=205;
			rect.content.localPosition = new Vector2 (-106, 205);
		}else{
			if(btnIndex >control.buttons.Length-2){				
				targetY=205+(curindex-2)*136;
				rect.content.localPosition = new Vector2 (-106, 205+(curindex-2)*136);			
																
			}else{
				rect.content.localPosition = new Vector2 (-106, 205+(curindex-1)*136);
				targetY=205+(curindex-1)*136;
			}
		}
	}
	
	private void OnChooseItem(object obj)
	{			
		TVBtn btn = (TVBtn)obj;			
		ControlUITV control = transform.GetComponent<ControlUITV> ();//控件管理类	
		// Same thresholds as ChooseForce, but this uses the button's own IndexY and only sets
		// targetY, so the list scrolls smoothly instead of jumping.
		if(btn.IndexY-1<=0){
			targetY=205;
		}else{
			if(btn.btnIndex >control.buttons.Length-2){				
				targetY=205+(btn.IndexY-2)*136;
			}else{
				targetY=205+(btn.IndexY-1)*136;
			}
		}
	}
	
	 
}
