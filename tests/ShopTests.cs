using System.IO;
using System.Text.RegularExpressions;
using GSDKUnityLib;
using GSDKUnityLib.Pay;
using GSDKUnityLib.Pay.CheckOrder;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The shop (packs, order re-check) and the tree-man summon. The billing stand-in answers unpaid; only
// this file's own AnswerNextPay / AnswerNextCheck / HandInOrder calls make an answer succeed.
[Collection ("game")]
public class ShopTests {
	readonly StartedGame game;
	readonly GameManager gm = GameManager.GetInstance ();

	public ShopTests (StartedGame game) {
		this.game = game;
	}

	static void Click (Transform root, string path) {
		root.FindChild (path).GetComponent<Button> ().onClick.Invoke ();
	}

	static Transform Shop { get { return ShopUI.GetInstance ().transform; } }
	static Transform Notice { get { return NoticeUI.GetInstance ().transform; } }

	// Opens the shop from the main page, clicks a pack and answers yes to the question.
	static void Buy (string pack) {
		Click (UIControl.GetInstance ().transform, "buttons/shop");
		Click (Shop, pack);
		Click (Notice, "YesBtn");
	}

	void CloseAll () {
		if (Notice.gameObject.activeSelf) {
			Click (Notice, "YesBtn");
		}
		Click (Shop, "CloseBtn");
	}

	static int Count (string text, string part) {
		return Regex.Matches (text, Regex.Escape (part)).Count;
	}

	[Fact]
	public void UnpaidAnswerGrantsNothingAndTheNextPurchaseStarts () {
		int coin = gm.savedata.account.coin, diamond = gm.savedata.account.diamond;
		int mark = game.Log.ToString ().Length;
		Click (UIControl.GetInstance ().transform, "buttons/shop");
		Click (Shop, "coin01");
		Assert.True (Notice.gameObject.activeSelf);
		Assert.Equal ("是否确认购买10000金币", Notice.FindChild ("Text").GetComponent<Text> ().text);
		Click (Notice, "YesBtn");
		Click (Shop, "1Btn"); // the test item, right after: the SDK must be asked again
		string log = game.Log.ToString ().Substring (mark);
		CloseAll ();

		Assert.Equal (2, Count (log, "支付失败~~"));
		Assert.DoesNotContain ("充值成功", log);
		Assert.Equal (coin, gm.savedata.account.coin);
		Assert.Equal (diamond, gm.savedata.account.diamond);
	}

	[Fact]
	public void PaidPackGrantsItsDiamondsOrCoinsAndSavesThem () {
		string save = Application.persistentDataPath;
		int diamond = gm.savedata.account.diamond, coin = gm.savedata.account.coin;

		GSDK.Instance.AnswerNextPay (EPayResultStatus.Success, "test-d");
		Buy ("diamond03");
		Assert.Equal (diamond + 240, gm.savedata.account.diamond);
		Assert.Equal ((diamond + 240).ToString (), HostRun.Save (save, "SELECT Diamond AS v FROM Account"));
		Assert.Equal ("购买成功", Notice.FindChild ("Text").GetComponent<Text> ().text);
		CloseAll ();

		GSDK.Instance.AnswerNextPay (EPayResultStatus.Success, "test-c");
		Buy ("coin02");
		Assert.Equal (coin + 21000, gm.savedata.account.coin);
		Assert.Equal ((coin + 21000).ToString (), HostRun.Save (save, "SELECT Coin AS v FROM Account"));
		CloseAll ();

		gm.MinusDiamond (240);
		gm.MinusCoin (21000);
	}

	[Fact]
	public void TreeManSummonIsPaidAndCappedAtTwo () {
		int before = gm.TreeManCount, summoned = gm.savedata.account.treecount;
		Transform special = SpecialUI.GetInstance ().transform;
		try {
			while (gm.TreeManCount < 2) {
				int count = gm.TreeManCount;
				UIControl.GetInstance ().OpenSpecial ();
				GSDK.Instance.AnswerNextPay (EPayResultStatus.Success, "test-t" + count);
				Click (special, "Button");
				Assert.Equal (count + 1, gm.TreeManCount);
				Assert.False (special.gameObject.activeSelf);
			}
			Assert.Equal (2 - before, gm.treelist.Count);
			Assert.Equal ((summoned + 2 - before).ToString (), HostRun.Save (Application.persistentDataPath, "SELECT TreeCount AS v FROM Account"));

			// A third summon is refused before any payment, even one that would succeed.
			UIControl.GetInstance ().OpenSpecial ();
			GSDK.Instance.AnswerNextPay (EPayResultStatus.Success, "test-t3");
			Click (special, "Button");
			Assert.Equal (2, gm.TreeManCount);
			Assert.Equal ("树人太多啦不能再召唤了", Notice.FindChild ("Text").GetComponent<Text> ().text);
			Click (Notice, "YesBtn");
			Click (special, "CloseBtn");
		} finally {
			GSDK.Instance.AnswerNextPay (EPayResultStatus.Fail, string.Empty);
			foreach (Player p in gm.treelist) {
				Object.Destroy (p.slider.gameObject);
				Object.Destroy (p.gameObject);
			}
			gm.treelist.Clear ();
			gm.TreeManCount = before;
			gm.savedata.account.treecount = summoned;
			Engine.Frame ();
		}
	}

	[Fact]
	public void OrderCheckIsHiddenOffTheOrderCheckingChannels () {
		Assert.False (Shop.FindChild ("BudanBtn").gameObject.activeSelf);
		Assert.False (Shop.FindChild ("budanback").gameObject.activeSelf);
	}

	// The channel is set at start, so a fresh host run on miTV with pending orders already in the save.
	[Fact]
	public void NotVerifiedOrdersCountUpAndStopAfterThree () {
		string dir = HostRun.Seeded ("UPDATE Account SET NickName='勇者', Guide=1",
			"INSERT INTO PayStrList VALUES ('ordA','001',0), ('ordB','004',2), ('ordC','002',3)");

		// Start screen, the shop, then the order re-check button twice.
		string output = HostRun.Run (dir, "screen\nenter\nwait 1\nright\nright\nright\nenter\nscreen\ndown\ndown\nright\nenter\nenter\n", "miTV");

		Assert.Contains ("ChannelText: miTV1.0", output);
		Assert.Contains ("UI/ShopUI/BudanBtn/Text: 补单", output);
		Assert.Contains ("点击补单~~~~~~~3", output); // loaded from the save
		Assert.Equal ("2", HostRun.Save (dir, "SELECT Count AS v FROM PayStrList WHERE OrderIDStr='ordA'"));
		Assert.Equal (1, Count (output, "orderid:ordB")); // its third failure drops it
		Assert.Null (HostRun.Save (dir, "SELECT Count AS v FROM PayStrList WHERE OrderIDStr='ordB'"));
		Assert.DoesNotContain ("orderid:ordC", output);
		Assert.Equal ("3", HostRun.Save (dir, "SELECT Count AS v FROM PayStrList WHERE OrderIDStr='ordC'"));
		Assert.DoesNotContain ("充值成功", output);
	}

	// In-process: the channel switched to miTV through GSDKpay.Init (as at start), an unfinished
	// payment's order handed in by the SDK, and this test's own call answering the re-check verified.
	[Fact]
	public void VerifiedOrderIsDeliveredAndRemoved () {
		string channel = GSDK.Instance.GSDKChannelName;
		int diamond = gm.savedata.account.diamond;
		try {
			GSDK.Instance.GSDKChannelName = "miTV";
			GSDKpay.GetInstance ().Init ();
			Buy ("diamond01");
			CloseAll ();
			GSDK.Instance.HandInOrder ("ordV");
			Assert.Equal ("001", HostRun.Save (Application.persistentDataPath, "SELECT PropID AS v FROM PayStrList WHERE OrderIDStr='ordV'"));

			GSDK.Instance.AnswerNextCheck (ECheckOrderResultStatus.SUCCESS);
			Click (Shop, "BudanBtn");
			Assert.Equal (diamond + 50, gm.savedata.account.diamond);
			Assert.DoesNotContain (gm.savedata.paystrList, p => p.orderid == "ordV");
			Assert.Null (HostRun.Save (Application.persistentDataPath, "SELECT Count AS v FROM PayStrList WHERE OrderIDStr='ordV'"));
			Click (Notice, "YesBtn");
		} finally {
			GSDK.Instance.GSDKChannelName = channel;
			GSDKpay.IsCheckOrder = false;
			GSDK.Instance.SetReturnCheckOrder (null);
			GSDK.Instance.AnswerNextCheck (ECheckOrderResultStatus.FAIL);
			gm.MinusDiamond (gm.savedata.account.diamond - diamond);
		}
	}
}
