/*
 * Page indicator row. Initialize spawns one pin per page into a grid and selects page 0. Setting
 * PageIndex lights only that pin and re-centres the grid. Initialize must run first, since it
 * creates the pin array.
 */
using UnityEngine;

public class PageNavigator : MonoBehaviour {

	public PagePin m_pagePinPrefab;
	
	public UIGrid m_pinsGrid;
	
	private int m_pagesCount;
	private int m_pageIndex;
	
	private PagePin[] m_pagePins;
	
	public void Initialize( int pagesCount ){
		m_pagesCount = pagesCount;
		
		m_pagePins = new PagePin[m_pagesCount];
		
		for( int i = 0; i < pagesCount; i++ ){
			PagePin pin = Instantiate( m_pagePinPrefab ) as PagePin;
			
			pin.transform.parent = m_pinsGrid.transform;
			pin.transform.localScale = Vector3.one;
			pin.transform.localPosition = Vector3.zero;
			
			m_pagePins[i] = pin;
		}
		m_pinsGrid.Reposition();
		
		PageIndex = 0;
	}
	
	public int PageIndex{
		set{
			m_pageIndex = value;
			RefreshView();
		}
		get{
			return m_pageIndex;
		}
	}
	
	private void RefreshView(){
		for( int i = 0; i < m_pagesCount; i++ ){
			// An index outside 0 to count-1 leaves every pin inactive, without error.
			if( i == m_pageIndex ){
				m_pagePins[i].SetPinActive();
			}else{
				m_pagePins[i].SetPinInactive();
			}
		}
		
		RecalculateCenter(); 
	}
	
	private void RecalculateCenter(){
		// Multiplication binds first: a cell width of 30 and 5 tiers give 148, so the grid moves
		// to x = -74.
		Vector3 size = new Vector3( m_pinsGrid.cellWidth * GlobalSettings.Instance.Tiers.Count - 2, m_pinsGrid.cellHeight, 0f );
		Bounds gridBounds = new Bounds();
		gridBounds.size = size;
		m_pinsGrid.transform.localPosition =  new Vector3( -gridBounds.size.x/2f, 0f, 0f );
	}
}
