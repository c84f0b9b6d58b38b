/*
 * Drives a purchase panel: Init binds its close and action buttons, the action button starts
 * payment item 7 while the GameManager's TreeManCount is below 2 and otherwise shows a notice, and
 * Show adds or removes the panel with UIControl.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SpecialUI : PanelBase
{
    static SpecialUI _instance;

    public SpecialUI()
    {

    }

    /// <summary>
    /// Lazily creates one shared instance on first call; Init must run on it before Show or Close,
    /// since both use the transform that Init stores.
    /// </summary>
    public static SpecialUI GetInstance()
    {
        if (_instance == null)
        {
            _instance = new SpecialUI();
        }
        return _instance;
    }

	public void Init(Transform t)
	{
		transform = t;
        transform.FindChild("CloseBtn").GetComponent<Button>().onClick.AddListener(Close);
        transform.FindChild("Button").GetComponent<Button>().onClick.AddListener(OnClick);
	}

	private void OnClick()
	{
		if(GameManager.GetInstance().TreeManCount < 2)
		{
            GSDKpay.GetInstance().CallPay(7); 
		}
		else
		{
			NoticeUI.GetInstance().Refresh("树人太多啦不能再召唤了");
		}
	}

	private void CallWood()
	{
		GameObject tree = Resources.Load("hero010") as GameObject;
		if(tree)
		{
			GameObject go =  GameObject.Instantiate(tree,GameManager.GetInstance().initPlayerPos,new Quaternion()) as GameObject;
			Player current = go.GetComponent<Player>();

			current.Init(1,0.5f,3000000000);
		}
	}

    private void Close()
    {
        Show(false);
        // Stores the seconds since startup, truncated to a whole number, at the moment the panel
        // closes.
        GameManager.GetInstance().towertimecounting = (int)Time.realtimeSinceStartup;
    }

    public override void Show(bool b)
    {
        base.Show(b);
        if (b)
        {
            UIControl.GetInstance().addUI(transform.gameObject);
        }
        else
        {
            UIControl.GetInstance().closeUI(transform.gameObject);
        }
    }
}
