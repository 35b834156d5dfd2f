/*
 * Base for store components: subclasses fill m_storeItems, which StoreItems returns as the same
 * list object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class StoreAccess : MonoBehaviour 
{
    #region Public methods
    public abstract bool IsStoreItemsReady { get; }

    public abstract void Purchase(string itemId);
    public abstract void RefreshStoreItems(string[] storeIds);
    #endregion

    #region Protected members
    /// <summary>
    /// Starts empty rather than null, so StoreItems can be enumerated before any refresh.
    /// </summary>
    protected IList<StoreItem> m_storeItems = new List<StoreItem>();
    #endregion

    protected StoreAccess()
	{
	}

	#region Public properties
	public IList<StoreItem> StoreItems
	{
		get
		{
			return m_storeItems;
		}
	}
	#endregion
}
