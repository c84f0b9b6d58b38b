/*
 * Runs the first-run naming panel. Init keeps the panel's transform, finds the input field and
 * hooks the random and confirm buttons of page "1". Confirming trims the name and shows a notice
 * for an empty or disallowed one. Otherwise it saves the name, refreshes the account labels, hides
 * the panel, gives the remote to the main buttons and starts guide 01.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// First-run naming on page "1": type a name or take a random one, then confirm; the main page and
/// guide 01 follow.
/// </summary>
public class NamePanel : PanelBase
{
	private InputField input;
	static NamePanel _instance;

	/// <summary>
	/// Made with new on first call, not as a component; Init must run before the buttons respond.
	/// </summary>
	public static NamePanel GetInstance()
	{
		if (_instance == null) {
			_instance = new NamePanel();
		}
		return _instance;
	}

	public void Init(Transform t)
	{
		transform = t;
		input = t.FindChild("1/InputField").GetComponent<InputField>();
		t.FindChild("1/RandomBtn").GetComponent<Button>().onClick.AddListener(RandomName);
		t.FindChild("1/OkBtn").GetComponent<Button>().onClick.AddListener(ClickOk);
	}

	private void RandomName()
	{
		input.text = GameManager.GetInstance().randomName();
	}

	private void ClickOk()
	{
		// Trim makes a name of only spaces count as empty.
		string n = input.text.Trim();
		if (n == string.Empty) {
			UIControl.GetInstance().Notice01("名字不能为空", false);
			return;
		}
		if (!GameManager.GetInstance().IsNameOK(n)) {
			UIControl.GetInstance().Notice01("这个名字不能使用，请换一个", false);
			return;
		}
		GameManager.GetInstance().SetNickName(n);
		AccountUI.GetInstance().Refresh();
		Show(false);
		// The panel is hidden before the remote moves to "buttons".
		UIControl.GetInstance().changeUI(UIControl.GetInstance().transform.FindChild("buttons").gameObject);
		GameManager.GetInstance().guiding = false;
		UIControl.GetInstance().InitGuide01();
	}
}
