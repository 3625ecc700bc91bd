// Stands in for the in-app billing services (T-store and Google Play) behind the game's Android bridge.
using System;

public static class Billing
{
	/// <summary>
	/// Whether the store takes the player's money. Off by default: every purchase answers unpaid.
	/// Only a test turns it on.
	/// </summary>
	public static bool Paid { get; set; } = false;

	private static int orderCount = 0;

	/// <summary>
	/// Asks the store ("T" T-store, "A" Google Play) to sell one productId and answers
	/// (paid, receipt text). Returns 0 when paid, 1 when not.
	/// The receipt has the shape {"store":..,"receipt":{..,"purchases":[{..}]}}.
	/// </summary>
	public static int Purchase(string store, string productId, Action<bool, string> answer)
	{
		if (!Paid)
		{
			if (answer != null) answer(false, null);
			return 1;
		}
		orderCount++;
		string orderId = "ORDER_" + store + "_" + orderCount.ToString("D6");
		string receipt = "{\"store\":\"" + store + "\",\"receipt\":{\"order_id\":\"" + orderId + "\",\"purchase_time\":" + DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond
			+ ",\"purchases\":[{\"product_id\":\"" + productId + "\",\"order_id\":\"" + orderId + "\",\"quantity\":1}]}}";
		if (answer != null) answer(true, receipt);
		return 0;
	}
}
