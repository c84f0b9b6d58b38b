/*
 * Shows a reward notice with a count, plays a sound and registers with UIControl when opened, and
 * closes on the Yes button or after more than five seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class NoticeRewardUI : PanelBase
{
	private float timecounting;
	static NoticeRewardUI _instance;
	public static NoticeRewardUI GetInstance ()
	{
		if (_instance == null) {
			_instance = new NoticeRewardUI ();
		}
		return _instance;
	}
	public void Init (Transform t)
	{
		transform = t;
		transform.gameObject.AddComponent<MonoComponent> ().OnUpdate = Update;
		transform.FindChild ("YesBtn").GetComponent<Button> ().onClick.AddListener (ClickYes);
	}
	
	void Update ()
	{
		// Adds each frame's time; Show(true) resets it to zero, so every opening gets its own five
		// second window.
		timecounting += Time.deltaTime;
		if (timecounting > 5) {
			Show (false);
			UIControl.GetInstance ().closeUI (transform.gameObject);
		}
	}

	void ClickYes ()
	{
		
		Show (false);
	}
	
	public void Refresh (int count)
	{
		// For example, Refresh(3) displays x3.
		transform.FindChild ("count").GetComponent<Text> ().text = "x" + count;
	}
	

	
	
	
	public override void Show (bool b)
	{
		base.Show (b);
		if (b) {
			timecounting = 0;
			SoundManager.GetInstance ().playSound ("openbox");
			UIControl.GetInstance ().addUI (transform.gameObject);
		} else {
			UIControl.GetInstance ().closeUI (transform.gameObject);
		}
	}
	
}
