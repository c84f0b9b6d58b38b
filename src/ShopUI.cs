/*
 * Runs the in-game shop panel: Init wires its buttons, each pack button opens a NoticeUI
 * confirmation whose confirmed action calls GSDKpay.CallPay with a fixed item number, and Show
 * adds or removes the panel through UIControl. Budan retries verification of saved, unfinished
 * orders held in GameManager's save data, and callback grants the bought item through
 * GSDKpay.BuySuccess when a check succeeds. GetTargetAct and GetNoticeWord let other code offer
 * the smallest pack that covers a shortfall. Init must run before Show, since both use the
 * transform it stores.
 */
using UnityEngine;
using UnityEngine.UI;
using GSDKUnityLib;
using GSDKUnityLib.Pay;
using GSDKUnityLib.Pay.CheckOrder;

public class ShopUI : PanelBase
{
	/// <summary>
	/// Single shared instance, created lazily by GetInstance; the public constructor still allows
	/// separate instances.
	/// </summary>
	private static ShopUI _instance;

	public ShopUI()
	{
	}

	public static ShopUI GetInstance()
	{
		if (_instance == null)
		{
			_instance = new ShopUI();
		}
		return _instance;
	}

	public void Init(Transform t)
	{
		transform = t;
		t.FindChild("CloseBtn").GetComponent<Button>().onClick.AddListener(Close);
		t.FindChild("coin01").GetComponent<Button>().onClick.AddListener(buycoin01btn);
		t.FindChild("coin02").GetComponent<Button>().onClick.AddListener(buycoin02btn);
		t.FindChild("coin03").GetComponent<Button>().onClick.AddListener(buycoin03btn);
		t.FindChild("diamond01").GetComponent<Button>().onClick.AddListener(buydiamond01btn);
		t.FindChild("diamond02").GetComponent<Button>().onClick.AddListener(buydiamond02btn);
		t.FindChild("diamond03").GetComponent<Button>().onClick.AddListener(buydiamond03btn);
		t.FindChild("1Btn").GetComponent<Button>().onClick.AddListener(Test);
		t.FindChild("BudanBtn").GetComponent<Button>().onClick.AddListener(Budan);

		// The reissue button and its background are hidden when GSDKpay reports order checking is
		// off, so Budan can only be reached when it is on.
		if (!GSDKpay.IsCheckOrder)
		{
			transform.FindChild("BudanBtn").gameObject.SetActive(false);
			transform.FindChild("budanback").gameObject.SetActive(false);
		}
	}

	private void Close()
	{
		Show(false);
	}

	private void Test()
	{
		// Requests payment for item number 8 directly, with no confirmation dialog and an empty
		// completion callback.
		GSDKpay.GetInstance().CallPay(8, delegate {});
	}

	private void Budan()
	{
		Debug.Log("点击补单~~~~~~~" + GameManager.GetInstance().savedata.paystrList.Count);
		// Walks the saved pay records from last to first and starts an asynchronous order check
		// for each one not yet sent, tried fewer than three times and with a non-empty order id;
		// each started check reports back through callback.
		for (int i = GameManager.GetInstance().savedata.paystrList.Count - 1; i >= 0; i--)
		{
			if (!GameManager.GetInstance().savedata.paystrList[i].hasSendMessage)
			{
				if (GameManager.GetInstance().savedata.paystrList[i].count < 3)
				{
					if (!string.IsNullOrEmpty(GameManager.GetInstance().savedata.paystrList[i].orderid))
					{
						Debug.Log("开始补单~~~orderid:" + GameManager.GetInstance().savedata.paystrList[i].orderid);
						// Flags the order with true before the check starts; callback flags it
						// with false when the result comes back.
						GameManager.GetInstance().UpdatePayStatus(GameManager.GetInstance().savedata.paystrList[i].orderid, true);
						GSDK.Instance.StartCheckOrderAsync(GameManager.GetInstance().savedata.paystrList[i].orderid, callback);
					}
				}
			}  
		}
	}

	private void callback(CheckOrderResultInfo result)
	{
		Debug.Log("收到回调" + result.Status + "订单号" + result.Order);
		GameManager.GetInstance().UpdatePayStatus(result.Order ,false);
		// Status is compared as an integer against SUCCESS; any other status counts as failure and
		// goes to UpdatePayStr with 1.
		if ((int)result.Status == (int)ECheckOrderResultStatus.SUCCESS)
		{
			Debug.Log("验证成功，发货: " + result.Order);
			if (result.Order != string.Empty)
			{
				string propid = string.Empty;
				// Takes the item id of the first saved record with this order id; if none matches,
				// propid stays empty and BuySuccess gets an empty PropID.
				foreach (paystrInfo info in GameManager.GetInstance().savedata.paystrList)
				{
					if (info.orderid == result.Order)
					{
						propid = info.propid;
						break;
					}
				}
				// The record is deleted only after its propid has been read, and before the item
				// is granted.
				GameManager.GetInstance().DeletePayStr(result.Order);

				Debug.Log("补单成功:" + GSDKpay.GetInstance().GetPropName(propid));

				PayInfo pp = new PayInfo();
				pp.PropID = propid;
				GSDKpay.GetInstance().BuySuccess(pp);
			}
		}
		else
		{
			GameManager.GetInstance().UpdatePayStr(result.Order, 1);
			Debug.Log(string.Format("验证失败 {0} {1}", result.Status, (int)result.Status));
		}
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

	/// <summary>
	/// Picks the smallest pack whose amount covers the shortfall cha: coins up to 10000, up to
	/// 21000, or larger; any non-Coin type is treated as diamonds with limits 50 and 110. For
	/// example, a coin shortfall of 15000 gives buycoin02. GetNoticeWord uses the same limits, so
	/// the two must change together.
	/// </summary>
	public System.Action GetTargetAct(PayType type, int cha)
	{
		if (type == PayType.Coin)
		{
			if (cha <= 10000)
			{
				return new System.Action(buycoin01);
			}
			else if (cha <= 21000)
			{
				return new System.Action(buycoin02);
			}
			else
			{
				return new System.Action(buycoin03);
			}
		}
		else
		{
			if (cha <= 50)
			{
				return new System.Action(buydiamond01);
			}
			else if (cha <= 110)
			{
				return new System.Action(buydiamond02);
			}
			else
			{
				return new System.Action(buydiamond03);
			}
		}
	}
	
	/// <summary>
	/// Returns the prompt text for the pack GetTargetAct would choose with the same arguments.
	/// </summary>
	public string GetNoticeWord(PayType type, int cha)
	{
		if (type == PayType.Coin)
		{
			if (cha <= 10000)
			{
				return "金币不足,是否花费5元购买10000金币";
			}
			else if (cha <= 21000)
			{
				return "金币不足,是否花费10元购买21000金币";
			}
			else
			{
				return "金币不足,是否花费20元购买44000金币";
			}
		}
		else
		{
			if (cha <= 50)
			{
				return "钻石不足,是否花费5元购买50钻石";
			}
			else if (cha <= 110)
			{
				return "钻石不足,是否花费10元购买110钻石";
			}
			else
			{
				return "钻石不足,是否花费20元购买240钻石";
			}
		}
	}

	#region Native Methond

	/// <summary>
	/// Each button handler only opens a confirmation; the purchase runs when NoticeUI invokes the
	/// passed action.
	/// </summary>
	void buycoin01btn()
	{
		NoticeUI.GetInstance().Refresh("是否确认购买10000金币", buycoin01);
	}

	void buycoin02btn()
	{
		NoticeUI.GetInstance().Refresh("是否确认购买21000金币", buycoin02);
	}

	void buycoin03btn()
	{
		NoticeUI.GetInstance().Refresh("是否确认购买44000金币", buycoin03);
	}

	void buydiamond01btn()
	{
		NoticeUI.GetInstance().Refresh("是否确认购买50钻石", buydiamond01);
	}

	void buydiamond02btn()
	{
		NoticeUI.GetInstance().Refresh("是否确认购买110钻石", buydiamond02);
	}

	void buydiamond03btn()
	{
		NoticeUI.GetInstance().Refresh("是否确认购买240钻石", buydiamond03);
	}

	/// <summary>
	/// Coin packs use item numbers 4 to 6 and diamond packs 1 to 3, in increasing size.
	/// </summary>
	void buycoin01()
	{
		GSDKpay.GetInstance().CallPay(4, delegate {});
	}
	
	void buycoin02()
	{
		GSDKpay.GetInstance().CallPay(5, delegate {});
	}
	
	void buycoin03()
	{
		GSDKpay.GetInstance().CallPay(6, delegate {});
	}
	
	void buydiamond01()
	{
		GSDKpay.GetInstance().CallPay(1, delegate {});
	}
	
	void buydiamond02()
	{
		GSDKpay.GetInstance().CallPay(2, delegate {});
	}
	
	void buydiamond03()
	{
		GSDKpay.GetInstance().CallPay(3, delegate {});
	}
	#endregion
}
