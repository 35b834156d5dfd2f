/*
 * List of StoreItem with a lazily built array of their IDs; Sync replaces the contents and drops
 * that cache so the next read rebuilds it.
 */
using System.Collections.Generic;

public class StoreItemsList : List<StoreItem>
{
	private string[]					m_storeItemsIds;
	public string[] StoreItemsIds
	{
		get 
		{
			if( m_storeItemsIds == null )
			{
				m_storeItemsIds = new string[Count];
				for( int cur = 0; cur < m_storeItemsIds.Length; ++cur )
					m_storeItemsIds[cur] = this[cur].ItemId;
			}
			
			return m_storeItemsIds;
		}
	}
	
	public void	Sync( IList<StoreItem> storeItems )
	{
		Clear();
		InsertRange( 0, storeItems );
		m_storeItemsIds = null;
	}

	/// <summary>
	/// Returns the first item with a matching ID, or null.
	/// </summary>
	public StoreItem FindStoreItem( string itemId )
	{
		foreach( StoreItem item in  this )
		{
			if( item.ItemId == itemId )
				return item;
		}
		
		return null;
	}
}
