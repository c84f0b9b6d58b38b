// Stand-in for the TV channel / billing SDK (GSDKUnityLib), which can't be had here. It is not a billing
// service: a payment always answers unpaid (Fail) with an empty order, and an order check answers not
// verified. Only a test's own call (AnswerNextPay, AnswerNextCheck, HandInOrder) may change the next answer.
using System;
using GSDKUnityLib.Pay;
using GSDKUnityLib.Pay.CheckOrder;

namespace GSDKUnityLib {
	public class GSDK {
		public static readonly GSDK Instance = new GSDK ();

		// The channel comes from the setting GSDK_CHANNEL; the default is not an order-checking channel.
		public string GSDKChannelName = Environment.GetEnvironmentVariable ("GSDK_CHANNEL") ?? "localTV";

		private Action<string> returnCheckOrder;
		private PayResultInfo nextPay;
		private ECheckOrderResultStatus nextCheck = ECheckOrderResultStatus.FAIL;

		public void Initialize (object config = null) {
		}

		public bool IsInternalNetworkPlatform () {
			return false;
		}

		public void SetReturnCheckOrder (Action<string> callback) {
			returnCheckOrder = callback;
		}

		public void StartPayAsync (PayInfo info, Action<PayResultInfo> callback) {
			PayResultInfo result = nextPay ?? new PayResultInfo { Status = EPayResultStatus.Fail };
			nextPay = null;
			callback (result);
		}

		public void StartCheckOrderAsync (string order, Action<CheckOrderResultInfo> callback) {
			CheckOrderResultInfo result = new CheckOrderResultInfo { Order = order, Status = nextCheck };
			nextCheck = ECheckOrderResultStatus.FAIL;
			callback (result);
		}

		// Test calls only.
		public void AnswerNextPay (EPayResultStatus status, string order) {
			nextPay = new PayResultInfo { Status = status, OrderIDStr = order };
		}

		public void AnswerNextCheck (ECheckOrderResultStatus status) {
			nextCheck = status;
		}

		public void HandInOrder (string order) {
			if (returnCheckOrder != null) {
				returnCheckOrder (order);
			}
		}
	}

	public static class Util {
		public static bool IsPlatformWindows () {
			return OperatingSystem.IsWindows ();
		}
	}
}

namespace GSDKUnityLib.Pay {
	public enum EPayResultStatus { Success, Fail, Cancel }

	public class PayInfo {
		public string PropID;
		public long PriceInCurrency;
		public string PropName;
		public string PropDesc;
		public string UserID;
		public string ServerID;
		public string UserAccount;
	}

	public class PayResultInfo {
		public EPayResultStatus Status;
		public string OrderIDStr = string.Empty;
	}
}

namespace GSDKUnityLib.Pay.CheckOrder {
	public enum ECheckOrderResultStatus { SUCCESS, FAIL }

	public class CheckOrderResultInfo {
		public ECheckOrderResultStatus Status;
		public string Order = string.Empty;
	}
}
