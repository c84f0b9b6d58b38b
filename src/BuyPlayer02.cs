/*
 * Single-column scrollable list of heroes for sale, built like the role list: one heroinfo entry
 * per hero in local data, each TVBtn registered with ControlUITV in hero order, and a
 * MonoComponent driving FixedUpdate. Show refreshes the entries and, outside guiding, selects the
 * next hero and snaps the list to it. Later selections set only targetY, which FixedUpdate eases
 * toward.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class BuyPlayer02 : PanelBase
{
	private List<heroinfoUI> uilist = new List<heroinfoUI>();
	private int targetY ;
	private ScrollRect rect;
	private static BuyPlayer02 _instance;
	public BuyPlayer02()
	{
	}
	public static BuyPlayer02 GetInstance()
	{
		if (_instance == null) {
			_instance = new BuyPlayer02();
		}
		return _instance;
	}
	
	public void Init(Transform t)
	{
		transform = t;
		rect=t.FindChild ("playerlist").GetComponent<ScrollRect> ();
		
		MonoComponent mono = transform.gameObject.AddComponent<MonoComponent> ();	
		mono.OnFixedUpdate = FixedUpdate;
		
		GameObject modelui = Resources.Load ("UI/heroinfo")as GameObject;
		Transform target = transform.FindChild ("playerlist/list");
					
		ControlUITV control = transform.GetComponent<ControlUITV> ();//控件管理类	
		control.YCount = GameManager.GetInstance ().localdata.heros.Count;
		control.XCount = 1;
		control.buttons = new TVBtn[GameManager.GetInstance ().localdata.heros.Count];
		for (int i=0; i< GameManager.GetInstance ().localdata.heros.Count; i++) {
			GameObject obj = GameObject.Instantiate(modelui) as GameObject;
			obj.transform.SetParent(target);
			obj.transform.localScale = Vector3.one;
			
			// Keeps the prefab's x and y after parenting but zeroes z.
			obj.transform.localPosition = new Vector3(obj.transform.localPosition.x,  obj.transform.localPosition.y,0f);
			
			heroinfoUI ui = new heroinfoUI();
			ui.Init(obj.transform, GameManager.GetInstance().localdata.heros[i]);
			
			uilist.Add(ui);
			
			TVBtn btn= obj.transform.FindChild("Button").GetComponent<TVBtn>();
			control.buttons[i]=btn;
			btn.tvonchoose = OnChooseItem;
		}
		
		t.FindChild("CloseBtn").GetComponent<Button>().onClick.AddListener(Close);
	}
	
	private void FixedUpdate()
	{
		if (Mathf.Abs (rect.content.localPosition.y - targetY) > 0.1f) {
			rect.content.localPosition = Vector2.Lerp (rect.content.localPosition, new Vector2 (129, targetY), 5 * Time.deltaTime);
		}
	}
	
	private void ChooseForce(int btnIndex){ 
		// Rows are 180 high with no top offset. With 5 heroes, btnIndex 2 scrolls to 360, while an
		// index past the last hero scrolls one row less.
		if(btnIndex <=0){
			rect.content.localPosition = new Vector2 (129, 0);
			targetY=0;
		}else{
			if(btnIndex >GameManager.GetInstance ().localdata.heros.Count-1){
				rect.content.localPosition = new Vector2 (129, (btnIndex-1)*180);
				targetY=(btnIndex-1)*180;				
			}else{
				rect.content.localPosition = new Vector2 (129, (btnIndex)*180);
				targetY=btnIndex*180;
			}
		}
	}
	private void OnChooseItem(object obj)
	{			
		TVBtn btn = (TVBtn)obj;			
		
		// Same rule as ChooseForce, but driven by the button's IndexY and without snapping, so the
		// scroll is animated.
		if(btn.IndexY<=0){
			targetY=0;
		}else{
			if(btn.btnIndex >  GameManager.GetInstance ().localdata.heros.Count-1){			
				
				targetY=(btn.IndexY-1)*180;																	
			}else{				
				targetY=btn.IndexY*180;
			}
		}
	}
	
	public override void Show(bool b) {
		base.Show (b);		
		if (b) {			
			RefreshAll();
			if(!GameManager.GetInstance().guiding){
				int i=GameManager.GetInstance().getNextHeroID();
				// A zero ID maps to the last hero; ChangeChooseBtn takes this 1-based value while
				// ChooseForce gets the 0-based index.
				if(i==0){
					i=GameManager.GetInstance ().localdata.heros.Count;
				}					
				transform.GetComponent<ControlUITV>().ChangeChooseBtn(i);						
				ChooseForce(i-1);
			
			}else{
				// While guiding, the list is reset to the top instead of following the next hero.
				rect.content.localPosition = new Vector2 (129, 0);
				targetY=0;
			}			
		}
	}
	
	private void Close(){
		Show(false);
		UIControl.GetInstance().changeUI(UIControl.GetInstance().transform.FindChild("buttons").gameObject);
	}
	
	public void RefreshAll(){
		foreach (heroinfoUI item in uilist) {
			item.Refresh ();
		}
	}
}
