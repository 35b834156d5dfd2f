/*
 * XML shape for a list of receipts under a CashShopReceipts root, each stored with its item ID as
 * attributes.
 */
using System.Xml.Serialization;

[XmlRootAttribute("CashShopReceipts")]
public struct ShopParseData
{
	[XmlArray] public Item[] receipts;
	
	public class Item
	{
		[XmlAttribute] public string receipt;
		[XmlAttribute] public string itemID;
		public Item() {}
		
		public Item(string receipt, string itemID)
		{
			this.receipt = receipt;
			this.itemID = itemID;
		}
	}
}
