using UnityEngine;

/// <summary>
/// Calls into the Android side: the banner ad and the diamond purchases (T-store or Google Play).
/// A paid purchase sends its receipt to the server, which adds the diamonds.
/// </summary>
public class AndroidBridge {

	private AndroidJavaObject bridge;

	public AndroidBridge()
	{
		bridge = new AndroidJavaObject("kr.co.example.pororo.puzzle.AndroidBridge");
	}

	public void show_banner()
	{
		bridge.Call("show_banner");
	}

	/// <summary>
	/// T-store purchase of pack User_Info.Item_Index. Returns 0 when paid.
	/// </summary>
	public int CallPaymentRequest()
	{
		return Billing.Purchase("T", Product_ID(), Inapp_answer);
	}

	/// <summary>
	/// Google Play purchase of pack User_Info.Item_Index.
	/// </summary>
	public void Call_Google_Inapp()
	{
		Billing.Purchase("A", Product_ID(), Inapp_answer);
	}

	// Pack product ids follow the server's item ids: Basic_ITEM_DIAMOND_<diamonds>.
	private string Product_ID()
	{
		return "Basic_ITEM_DIAMOND_" + ((int)User_Info.dia_buy_val[User_Info.Item_Index, 0]).ToString();
	}

	private void Inapp_answer(bool paid, string receipt)
	{
		if (!paid) {
			Util.Debug_PJO("Inapp not paid: " + Product_ID());
			return;
		}
		User_Info.receipt = receipt;
		Net_Control.Instance.PostITEM_LIFE_DIA("DIA");
	}
}
