using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Message popup: Refresh(text) shows it with the ok button, Refresh(text, action) asks a yes/no
/// question whose yes runs the action.
/// </summary>
public class NoticeUI : PanelBase
{
	private Text text;
	private System.Action action;
	static NoticeUI _instance;

	public static NoticeUI GetInstance()
	{
		if (_instance == null) {
			_instance = new NoticeUI();
		}
		return _instance;
	}

	public void Init(Transform t)
	{
		transform = t;
		text = t.FindChild("Text").GetComponent<Text>();
		t.FindChild("YesBtn").GetComponent<Button>().onClick.AddListener(ClickYes);
		t.FindChild("CloseBtn").GetComponent<Button>().onClick.AddListener(Close);
	}

	public void Refresh(string s)
	{
		Refresh(s, null);
	}

	public void Refresh(string s, System.Action act)
	{
		text.text = s;
		action = act;
		// The no button is only there for a question.
		transform.FindChild("CloseBtn").gameObject.SetActive(act != null);
		Show(true);
	}

	private void ClickYes()
	{
		// Closed first, so a notice the action opens (e.g. after a payment) stays up.
		System.Action act = action;
		Close();
		if (act != null) {
			act();
		}
	}

	private void Close()
	{
		Show(false);
	}

	public override void Show(bool b)
	{
		base.Show(b);
		if (b) {
			transform.GetComponent<ControlUITV>().ChangeChooseBtn(1);
			UIControl.GetInstance().addUI(transform.gameObject);
		} else {
			UIControl.GetInstance().closeUI(transform.gameObject);
		}
	}
}
