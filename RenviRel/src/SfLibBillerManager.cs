using System.Collections.Generic;

/// <summary>
/// The purchases the billers offer: Sparrow fills it with its SfPurchase children before it builds the biller.
/// </summary>
public static class SfLibBillerManager
{
	public static List<SfPurchase> _purchases = new List<SfPurchase>();
}
