// Description  : This class is responsible of the validation of purchases to the Parse Cloud Code in the server.

using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

public class ParseCashShop : MonoBehaviour
{
    /// <summary>
    /// Step added to the retry delay before each wait, so the waits run 6, 9, 12 seconds and so on.
    /// </summary>
    private const float StartingFallof = 3f;
    /// <summary>
    /// Appended directly to Application.persistentDataPath, which is why it starts with a slash.
    /// </summary>
    public const string ReceiptsFilename = "/receipts.xml";				// Name of the file to store receipts

    private bool m_isTrying = false;									// Whether is trying to validate receipts or not
    private ReceiptValidator m_receiptValidator = new ReceiptValidator();	// Object which validates the receipts to the server
    /// <summary>
    /// Keyed by receipt, so each receipt is queued at most once; the value is its item ID.
    /// </summary>
    private Dictionary<string, string> m_queue = new Dictionary<string, string>();	// Receipt and items pairs. Used to store failed or pending ones
    /// <summary>
    /// Grows on every retry pass and goes back to StartingFallof once the queue empties.
    /// </summary>
    private float m_fallof = StartingFallof;							// Fallof applyed to validations made by trying to validate failed receipts

    // Property to know whether currently is making validations by trying to validate failed receipts or not
    public bool ReValidating
    {
        get { return m_isTrying; }
    }

    // Events
    public event EventHandler<string> ValidationFailed;
    public event EventHandler<string> ValidationHacking;
    public event EventHandler<string> ValidationSuccessfull;
    public event Action RetryingValidation;
    public event Action RetryingCompleted;

    void Start()
    {
        DontDestroyOnLoad(this);
        // Validation results come back only through these handlers, which keep the queue and the
        // receipts file in step.
        m_receiptValidator.ValidationSuccessfull += HandleSuccessfull;
        m_receiptValidator.ValidationFailed += HandleFailed;
        m_receiptValidator.ValidationHacking += HandleHacking;
    }

    #region Public methods
    /// <summary>
    /// Starts validating the receipts if there is any receipt failed
    /// </summary>
    public void StartChecking()
    {
        // Queued entries from earlier sessions are loaded first, so the retry loop sees them on
        // its first pass.
        LoadFailed();
        StartCoroutine(ValidateFailed());
    }

    #endregion

    #region Private methods/events
    /// <summary>
    /// Check if the reciept was just fake or not totally correct
    /// </summary>
    private void HandleHacking(object sender, ReceiptValidator.ValidationArgs args)
    {
        // A receipt judged fake is dropped from the queue and the file, so it is never retried.
        if (m_queue.ContainsKey(args.PurchaseReceipt.GPPurchaseData))
        {
            m_queue.Remove(args.PurchaseReceipt.GPPurchaseData);
            SaveFailed();
        }
        if (ValidationHacking != null)
            ValidationHacking(this, args.ItemID);
    }

    /// <summary>
    /// Saves into the queue all the failed validations for trying them out later
    /// </summary>
    private void HandleFailed(object sender, ReceiptValidator.ValidationArgs args)
    {
        // Only a receipt not already queued is added and saved; a repeat failure during a retry
        // pass leaves the queue unchanged.
        if (!m_queue.ContainsKey(args.PurchaseReceipt.GPPurchaseData))
        {
            m_queue.Add(args.PurchaseReceipt.GPPurchaseData, args.ItemID);
            SaveFailed();
            // The flag makes sure only one retry loop runs at a time.
            if (!m_isTrying)
                StartCoroutine(ValidateFailed());
        }

        if (ValidationFailed != null)
            ValidationFailed(this, args.ItemID);
    }

    private void HandleSuccessfull(object sender, ReceiptValidator.ValidationArgs args)
    {
        // A receipt that passes is removed and the file is rewritten without it.
        if (m_queue.ContainsKey(args.PurchaseReceipt.GPPurchaseData))
        {
            m_queue.Remove(args.PurchaseReceipt.GPPurchaseData);
            SaveFailed();
        }

        if (ValidationSuccessfull != null)
            ValidationSuccessfull(this, args.ItemID);
    }
    #endregion

    #region Verification methods
    /// <summary>
    /// Makes a validation to the Cloud Code in the server
    /// </summary>
    public void Validate(string receipt, string itemID)
    {
        // The outcome arrives later through the validator's events, not as a return value.
        m_receiptValidator.StartValidation(new PurchaseReceipt { GPPurchaseData = receipt }, itemID, Player.Instance.RemoteId);
    }

    /// <summary>
    /// Tries to validate the queue of failed validation receipts.
    /// </summary>
    private IEnumerator ValidateFailed()
    {
        m_isTrying = true;
        if (RetryingValidation != null)
            RetryingValidation();
        // Loops until the success and hacking handlers have emptied the queue; failed receipts
        // stay and are sent again on the next pass.
        while (m_queue.Count != 0)
        {
            Debug.Log("Trying to validate failed receipts.");
            foreach (KeyValuePair<string, string> pair in m_queue)
                Validate(pair.Key, pair.Value);

            // Incremented before waiting: from 3, the first pass waits 6 seconds and the second
            // waits 9.
            m_fallof += StartingFallof;
            yield return new WaitForSeconds(m_fallof);
        }
        m_fallof = StartingFallof;
        m_isTrying = false;
        if (RetryingCompleted != null)
            RetryingCompleted();
    }
    #endregion


    #region Storage methods
    /// <summary>
    /// Saves the failed receipts into a xml file
    /// </summary>
    private void SaveFailed()
    {
        Debug.Log("Saving failed validations");
        ShopParseData l_data = new ShopParseData();
        // The array is sized to the queue and filled in the order the dictionary enumerates.
        l_data.receipts = new ShopParseData.Item[m_queue.Count];
        int i = 0;
        foreach (KeyValuePair<string, string> pair in m_queue)
        {
            l_data.receipts[i] = new ShopParseData.Item(pair.Key, pair.Value);
            i++;
        }

        XmlSerializer l_serializer = new XmlSerializer(typeof(ShopParseData));
        StringWriter l_writer = new StringWriter();
        l_serializer.Serialize(l_writer, l_data);
        string l_xml = l_writer.ToString();
        // The whole file is overwritten on each save, so it always mirrors the current queue; an
        // empty queue writes an empty list.
        File.WriteAllText(Application.persistentDataPath + ReceiptsFilename, l_xml);
    }

    /// <summary>
    /// Loads received receipts which validation failed
    /// </summary>
    private void LoadFailed()
    {
        Debug.Log("Loading failed validations");
        // No file means no receipt failed in earlier sessions, so the queue stays as it is.
        if (!File.Exists(Application.persistentDataPath + ReceiptsFilename))
        {
            Debug.Log("No failed receipts");
            return;
        }
        string l_xml = File.ReadAllText(Application.persistentDataPath + ReceiptsFilename);
        XmlSerializer l_serializer = new XmlSerializer(typeof(ShopParseData));
        StringReader l_reader = new StringReader(l_xml);
        ShopParseData l_data = (ShopParseData)l_serializer.Deserialize(l_reader);

        // Entries are added to whatever is already queued rather than replacing it.
        foreach (ShopParseData.Item item in l_data.receipts)
        {
            m_queue.Add(item.receipt, item.itemID);
        }
    }
    #endregion
}
