/// <summary>
/// Carries a store purchase receipt as strings: an iOS receipt, or a purchase-data and signature
/// pair.
/// </summary>
public class PurchaseReceipt
{
	public string 				IOSReceipt { get; set; }
	public string 				GPPurchaseData { get; set; }
	public string 				GPSignature { get; set; }
}
