/*
 * Records a completed purchase: the base takes the currency, price, amounts and receipt, this
 * class adds the item id, and Category labels the purchase by whether gold, gems or both were
 * bought.
 */
using UnityEngine;

public class PurchaseSuccessfullEvent : BaseBusinessEvent 
{
	public PurchaseSuccessfullEvent(string itemId, string currency, float price, float gemsAmount, float goldAmount, PurchaseReceipt purchaseReceipt) : base(currency, price, gemsAmount, goldAmount, purchaseReceipt)
	{
		AddParam("ItemId", itemId);
	}

	public override string Category
    {
		get
		{
			string type = "Unknown";
			float amount = 0;
			if (GoldAmount > 0 && GemsAmount <= 0)
			{
				type = "Gold";
				amount = GoldAmount;
			}
			else if (GoldAmount <= 0 && GemsAmount > 0)
			{
				type = "Gems";
				amount = GemsAmount;
			}
			else if (GoldAmount > 0 && GemsAmount > 0)
			{
				type = "Combined";
				amount = GemsAmount + GoldAmount;
			}

			// F0 rounds to a whole number, so gold 500 with gems 0 gives GoldPurchase500, and no
			// positive amount gives UnknownPurchase0.
			return type + "Purchase" + amount.ToString("F0");
		}
	}
}
