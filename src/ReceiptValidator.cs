/*
 * Reports a receipt's validation result through three events: success, failure and hacking.
 * StartValidation packs the receipt and item id into ValidationArgs and hands the success raiser
 * to Dispatcher. Each raiser takes a single object argument, which is why each one casts it back
 * to ValidationArgs.
 */
using UnityEngine;
using System;

public class ReceiptValidator 
{
	private bool m_duringValidation;
	
	public bool m_isProduction = true;
	
	public event EventHandler<ValidationArgs> ValidationSuccessfull;
	
	public event EventHandler<ValidationArgs> ValidationFailed;
	
	public event EventHandler<ValidationArgs> ValidationHacking;
	
	private static readonly string ReceiptParamName = "receipt";
	private static readonly string StoreItemIdParamName = "storeItemId";
	private static readonly string UserIdParamName = "userId";
	private static readonly string ProductionParamName = "production";
	private static readonly string ValidatePurchaseMethodName = "ValidatePurchase";
	
	public bool IsDuringValidation { get { return m_duringValidation; } }
	
	/// <summary>
	/// Carries the store item id along with the receipt, so handlers know which product the result
	/// belongs to.
	/// </summary>
	public class ValidationArgs : EventArgs
	{
        public ValidationArgs(PurchaseReceipt purchaseReceipt, string itemID)
        {
		    PurchaseReceipt = purchaseReceipt;
            ItemID = itemID;
        }

		public PurchaseReceipt PurchaseReceipt { get; set; }
		
		public string ItemID { get; set; }
	}
	
	public void StartValidation(PurchaseReceipt purchaseReceipt, string storeItemId, string userId)
	{
        Dispatcher.Dispatch(OnValidationSuccessfull, new ValidationArgs(purchaseReceipt, storeItemId));
	}
	
	protected void OnValidationSuccessfull(object args)
	{
		// The null check skips raising when nobody is subscribed; invoking a null event would
		// throw NullReferenceException.
		if (ValidationSuccessfull != null)
		{
			ValidationSuccessfull.Invoke(this, (ValidationArgs) args);
		}
	}
	
	protected void OnValidationFailed(object args)
	{
		if (ValidationFailed != null)
		{
			ValidationFailed.Invoke(this, (ValidationArgs) args);
		}
	}
	
	protected void OnValidationHacking(object args)
	{
		if (ValidationHacking != null)
		{
			ValidationHacking.Invoke(this, (ValidationArgs) args);
		}
	}
	
	/// <summary>
	/// Takes object to match the single-argument shape of the raisers; a non-string argument throws
	/// InvalidCastException.
	/// </summary>
	private void LogErrorThreadSafe(object log)
	{
		Debug.LogError((string) log);
	}
}
