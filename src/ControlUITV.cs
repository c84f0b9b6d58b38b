using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Remote-control focus over a page's buttons: an XCount x YCount grid filled row by row from
/// buttons (null = empty slot). btnIndex is 1-based, IndexX/IndexY 0-based. Keys are read only
/// while this is UIControl.NowShowControlUITV.
/// </summary>
public class ControlUITV : MonoBehaviour
{
	public int XCount = 1;
	public int YCount = 1;
	public TVBtn[] buttons;
	public TVBtn nowBtn;
	private TVBtn[] indexed;
	// The frame whose key press was taken, so a page opened by a click does not see the same key.
	private static int keyFrame = -1;

	void Update()
	{
		if (UIControl.NowShowControlUITV != this || keyFrame == Time.frameCount) {
			return;
		}
		if (Input.GetKeyDown(KeyCode.UpArrow)) {
			Move(0, -1, nowBtn ? nowBtn.AppointUpBtn : -1);
		} else if (Input.GetKeyDown(KeyCode.DownArrow)) {
			Move(0, 1, nowBtn ? nowBtn.AppointDownBtn : -1);
		} else if (Input.GetKeyDown(KeyCode.LeftArrow)) {
			Move(-1, 0, nowBtn ? nowBtn.AppointLeftBtn : -1);
		} else if (Input.GetKeyDown(KeyCode.RightArrow)) {
			Move(1, 0, nowBtn ? nowBtn.AppointRightBtn : -1);
		} else if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(GameManager.DPAD_CENTER) || Input.GetKeyDown(KeyCode.JoystickButton0)) {
			keyFrame = Time.frameCount;
			if (nowBtn) {
				nowBtn.tvOnClick();
			}
		} else if (Input.GetKeyDown(KeyCode.Escape)) {
			keyFrame = Time.frameCount;
			Transform close = transform.FindChild("CloseBtn");
			if (close && close.gameObject.activeSelf) {
				close.GetComponent<Button>().onClick.Invoke();
			}
		}
	}

	private void Move(int dx, int dy, int appoint)
	{
		keyFrame = Time.frameCount;
		SetIndex();
		if (!nowBtn) {
			Focus();
			return;
		}
		TVBtn target = null;
		if (appoint != -1) {
			target = buttons[appoint - 1];
		} else {
			int x = nowBtn.IndexX;
			int y = nowBtn.IndexY;
			// Steps over empty slots; at an edge it wraps only for canEndToEnd, else stays.
			for (int n = 0; n < XCount * YCount && !target; n++) {
				x += dx;
				y += dy;
				if (x < 0 || x >= XCount || y < 0 || y >= YCount) {
					if (!nowBtn.canEndToEnd) {
						break;
					}
					x = (x + XCount) % XCount;
					y = (y + YCount) % YCount;
				}
				target = GetBtn(y * XCount + x);
			}
		}
		if (target && target != nowBtn) {
			Choose(target);
		}
	}

	private TVBtn GetBtn(int i)
	{
		if (i < buttons.Length && buttons[i] && buttons[i].gameObject.activeSelf) {
			return buttons[i];
		}
		return null;
	}

	private void SetIndex()
	{
		if (indexed == buttons) {
			return;
		}
		indexed = buttons;
		for (int i = 0; i < buttons.Length; i++) {
			if (buttons[i]) {
				buttons[i].SetBtnIndex(i % XCount, i / XCount, i + 1);
				buttons[i].SetMyControlUITV(this, 0, 0);
			}
		}
	}

	private void Choose(TVBtn btn)
	{
		if (nowBtn) {
			nowBtn.Choose(false);
		}
		nowBtn = btn;
		btn.Choose(true);
	}

	/// <summary>
	/// Focus on the button with this 1-based btnIndex.
	/// </summary>
	public void ChangeChooseBtn(int index)
	{
		SetIndex();
		Choose(buttons[index - 1]);
	}

	/// <summary>
	/// Called by UIControl when this page or popup gets the remote: shows the focus again, on the
	/// first button if none was chosen yet.
	/// </summary>
	public void Focus()
	{
		SetIndex();
		if (!nowBtn) {
			for (int i = 0; i < buttons.Length && !nowBtn; i++) {
				nowBtn = GetBtn(i);
			}
		}
		if (nowBtn) {
			nowBtn.Choose(true);
		} else {
			UIControl.GetInstance().ChooseBtn(null);
		}
	}
}
