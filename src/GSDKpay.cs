/*
 * Wraps the GSDK payment SDK for the shop. Init reads the channel and builds myShopList; for
 * channels on a fixed list it turns on order recovery by registering returnCheckOrder with the
 * SDK. CallPay guards against overlapping purchases, then onpay fills the shared payinfo from a
 * row of prop and starts the asynchronous payment. Its callback grants rewards through BuySuccess,
 * removes the stored order record on success and passes the result to any caller-supplied
 * callback. RecordPayStr stores order ids through GameManager.
 */
using UnityEngine;
using GSDKUnityLib.Pay;
using GSDKUnityLib;

public class GSDKpay
{
		public static bool IsCheckOrder = false;//是否支持补单
		//测试专用：使支付金额为1分钱
		private static bool openTestPay = false;//<=线上为false
		//测试专用：使支付失败或取消成功的反馈提示
		private static bool openWindowsCheckOrder = true;//<=线上为true
		public static bool IsInternalNetwork = false;
		private static GSDKpay _instance = new GSDKpay ();
		public static GSDKpay GetInstance ()
		{
				return _instance;
		}
		public void Init ()
		{
				Debug.Log ("GSDKChannelName:" + GSDK.Instance.GSDKChannelName);
				Debug.Log ("IsInternalNetworkPlatform:" + GSDK.Instance.IsInternalNetworkPlatform ());
				
				IsInternalNetwork = GSDK.Instance.IsInternalNetworkPlatform ();
				GetShopList ();

        //开启补单
        string[] payCode=new string[]{"sharpTV","youguTV","a17TV","xiaoyTV","hisenseTV","coocaaTV","PPTV","tclTV",
          "sfTV","zhixiangTV","hwTV","citicTV","putaoTV","dawanTV","canTV","dbTV","eGameTV","cwszTV","meizuTV",
          "wjTV","domyTV","netctrTV","miTV","leTV","tykjTV","aliTV"};
		for (int i = 0; i < payCode.Length; i++) {
			if (payCode[i] == GSDK.Instance.GSDKChannelName) {
				IsCheckOrder = true;
				Debug.Log("开启补单~");
				break;
			}
		}
		// The recovery callback is registered only when this channel matched the list above.
		if (IsCheckOrder) {
			GSDK.Instance.SetReturnCheckOrder(returnCheckOrder);
		}
			
	}
		
		/// <summary>
		/// Receives an order id from the SDK's recovery flow and records it with the details in
		/// payinfo, which holds whatever purchase was started last.
		/// </summary>
		public void returnCheckOrder(string checkorder)
    {
		Debug.Log("gsdkpay returnCheckOrder:"+checkorder);
        if (!string.IsNullOrEmpty(checkorder))
        {            
            PayResultInfo payInfo = new PayResultInfo();
            payInfo.OrderIDStr = checkorder;
            RecordPayStr(payinfo,payInfo);
        }
    }

		public static void RecordPayStr (PayInfo payInfo, PayResultInfo payResult)
		{
				// Records only when recovery is on or when running in the Windows editor; an order
				// id equal to the empty string is skipped.
				if (IsCheckOrder || Application.platform == RuntimePlatform.WindowsEditor) {//pc模拟支付后写入记录
						if (payResult.OrderIDStr != string.Empty) {
								 paystrInfo str = new paystrInfo();
								 str.hasSendMessage = false;
								 str.orderid = payResult.OrderIDStr;
								 str.propid = payInfo.PropID;
								Debug.Log ("记录订单号" + payResult.OrderIDStr+"订单字符串长度"+payResult.OrderIDStr.Length);// 记录订单号
								GameManager.GetInstance ().InsertPayStr (str);
						}
				}
		}
		public string GetPropName (string propid)
		{
				// Linear search on the id column; returns the display name, or an empty string for
				// an unknown id.
				for (int i=0; i<prop.Length; i++) {
						if (prop [i] [0] == propid) {
								return prop [i] [2];
						}
				}
				return string.Empty;
		}

		private int[] propIDList1 = new int[] { 1, 2, 3, 4, 5, 6 };
		
		public int[] GetPropList ()
		{
				return propIDList1;	
		}

		/// <summary>
		/// Columns: id, price in fen, display name, description, diamonds granted, coins granted.
		/// Prop IDs used elsewhere are 1-based row numbers, so ID 2 is row 002.
		/// </summary>
		public string[][] prop = new string[][] {
				new string[] { "001", "500", "50钻石", "50钻石", "50", "0" },//支付宝支付时单位是 元
				new string[] { "002", "1000", "110钻石", "110钻石", "110", "0" },	
				new string[] { "003", "2000", "240钻石", "240钻石", "240", "0" },
				new string[] { "004", "500", "10000金币", "10000金币", "0", "10000" },
				new string[] { "005", "1000", "21000金币", "21000金币", "0", "21000" },
				new string[] { "006", "2000", "44000金币", "44000金币", "0", "44000" },
				new string[] {"007","200","树人召唤","树人召唤","0","0"},
				new string[] { "008", "100", "测试", "测试", "10", "10" },				 
		};
		
		public string[][] myShopList;
		public void GetShopList ()
		{
				int[] propList = GetPropList ();
				myShopList = new string[propList.Length][];
				for (int i=0; i<propList.Length; i++) {
						// Copies rows by 1-based ID, so the list 1 to 6 yields rows 001 to 006 and
						// leaves 007 and 008 out of the shop.
						myShopList [i] = prop [propList [i] - 1];
				}
		}

		private PayInfo payinfo = new PayInfo ();
		
		public System.Action<PayInfo, PayResultInfo> payCallback;//回调
		
		/// <summary>
		/// Cleared when a payment starts and set again in the payment callback or in BuySuccess, so
		/// a second CallPay before the result is ignored, except on two channels that bypass the
		/// gate.
		/// </summary>
		private bool cancontrol = true;
		public void  CallPay (int propID)
		{
				if ( cancontrol || GSDK.Instance.GSDKChannelName == "leTV" || GSDK.Instance.GSDKChannelName == "miTV") {
			cancontrol = false;
		} else {
			return;
		}
				payCallback = null;
				onpay (propID);
		}
		
		public void  CallPay (int propID, System.Action<PayInfo, PayResultInfo> Callback)
		{
				if ( cancontrol || GSDK.Instance.GSDKChannelName == "leTV" || GSDK.Instance.GSDKChannelName == "miTV") {
			cancontrol = false;
		} else {
			return;
		}
				payCallback = Callback;
				onpay (propID);	
		}
		
		private void  onpay (int propID)//call api 
		{
				payinfo.PropID = prop [propID - 1] [0];
				// Row 001 gives 500; the test flag replaces it with 10.
				payinfo.PriceInCurrency = long.Parse (prop [propID - 1] [1]);
				if (openTestPay) {
						payinfo.PriceInCurrency = 10;
				}
				payinfo.PropName = prop [propID - 1] [2];
				payinfo.PropDesc = prop [propID - 1] [3];
				payinfo.UserID = "0";
				payinfo.ServerID = "0";
				payinfo.UserAccount = "0"; //用户账号，登陆账号或微博微信账号，非必须
				//调用支付接口，回调接口里检查订单是否支付，成功后调用发货函数
				GSDK.Instance.StartPayAsync (payinfo, (PayResultInfo payResult) => {
						cancontrol=true;
						// On Windows with openWindowsCheckOrder set, every result is turned into a
						// failure, so the success branch and DeletePayStr are skipped.
						if (Util.IsPlatformWindows () && openWindowsCheckOrder) {

								Debug.Log ("补单测试,使支付失败！");
								payResult.Status = EPayResultStatus.Fail;
						}
						if (payResult.Status == EPayResultStatus.Success) {
								Debug.Log ("支付成功~~");
								BuySuccess (payinfo);
								GameManager.GetInstance ().DeletePayStr (payResult.OrderIDStr);		
						} else if (payResult.Status == EPayResultStatus.Cancel) {
								Debug.Log ("支付取消~~");
						} else {
								Debug.Log ("支付失败~~");
						}
						
						// The caller's callback runs at most once per payment and is then cleared.
						if (payCallback != null) {
						payCallback (payinfo, payResult);
						payCallback = null;
						}

						return;
				});
	}


		public void BuySuccess (PayInfo info)
		{		
				cancontrol = true;
				
				// Parses the id as a row number; an id beyond the table returns before any reward
				// is given.
				if (int.Parse (info.PropID) > prop.Length) {
						return;
				}				
				// 增加召唤树人功能
				string [] propinfo = prop[int.Parse(info.PropID)-1];
				// Example: 005 has price 1000, giving 10 here, no diamonds and 21000 coins, so
				// only the coin branch runs and the coins are saved at once.
				int rmb = int.Parse(propinfo[1])/100; 
				int getDiamond = int.Parse(propinfo[4]);
				int getCoin = int.Parse(propinfo[5]);
			
				Debug.Log("充值成功 PropID = "+info.PropID+" rmb(分)= "+propinfo[1]+ " getDiamond= "+getDiamond+"  getCoin="+getCoin);
				if (getDiamond > 0) {
						GameManager.GetInstance ().AddDiamond (getDiamond);
						NoticeUI.GetInstance ().Refresh ("购买成功");
				}
				if (getCoin > 0) {
						GameManager.GetInstance ().AddCoin (getCoin);
						GameManager.GetInstance ().SaveCoin ();
						NoticeUI.GetInstance ().Refresh ("购买成功");
				}
				// Row 007 grants neither currency. Instead it closes SpecialUI, spawns the hero010
				// prefab at GameManager's initPlayerPos and increments the tree count.
				if(info.PropID == "007"){
						SpecialUI.GetInstance().Show(false);
						GameObject treeman = Resources.Load("hero010") as GameObject;
						if (treeman) {
								GameObject obj = GameObject.Instantiate (treeman, GameManager.GetInstance ().initPlayerPos, new Quaternion()) as GameObject;
								Player player = obj.GetComponent<Player> ();
								player.Init (1, 0.5f, 3000000000);
						}
						UIControl.GetInstance().Notice01("召唤成功",true);
						GameManager.GetInstance().AddTreeCount();
				}
				
		}
}
