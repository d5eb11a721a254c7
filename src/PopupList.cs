using UnityEngine;

/// <summary>
/// Render drag-scrolling list of items. 
/// Usage: call Items property to set items. Then you can get selected item by read selected property.
/// </summary>
public class PopupList : MonoBehaviour 
{
	/// <summary>
	/// Minimum list height; setListSize does not apply it.
	/// </summary>
	private const  int minHeight = 100;
	/// <summary>
	/// PopupList items.
	/// </summary>
	private string[] items;
	
	/// <summary>
	/// List object.
	/// </summary>
	private GameObject list;
	/// <summary>
	/// Selected item.
	/// </summary>
	public string selected;
	/// <summary>
	/// List caption text widget.
	/// </summary>
	private UILabel caption;
	
	/// <summary>
	/// The button widget.
	/// </summary>
	private UIButton button;
		
	/// <summary>
	/// The scroll view.
	/// </summary>
	private UIScrollView scrollView;
	
	/// <summary>
	/// The grid widget.
	/// </summary>
	private UIGrid grid;
	
	/// <summary>
	/// The vertical scrollbar.
	/// </summary>
	private UIScrollBar vScrollBar;
	
	/// <summary>
	/// Only stores the array. Entries are built from it the next time the list opens.
	/// </summary>
	public string[] Items
	{
		set {
			items = value;
		}
	}
	
	/// <summary>
	/// Shows list.
	/// </summary>
	public void showList()
	{
		// Toggles the list: opens it when hidden, closes it when shown.
		showList (!list.activeSelf);
	}
	
	/// <summary>
	/// Shows the list if show param is true.
	/// </summary>
	/// <param name='show'>
	/// Show.
	/// </param>
	private void showList(bool show)
	{
		// Entries are built only when a hidden list is being opened. With null items the list
		// opens empty.
		if (show && !list.activeSelf && items != null)
		{
			GameObject item;
			UILabel itemText;			
			
			foreach (string itemName in items) {				
				item = NGUITools.AddChild(grid.gameObject, itemPrefab);
				
				itemText = item.GetComponent<UILabel>();
				
				itemText.text = itemName;
			}
			
			grid.repositionNow = true;
		}
		
		list.SetActive( show);
		
		if (list.activeSelf) {			
			grid.Reposition();
		} else {
			// Closing destroys every entry, so each opening rebuilds from the current items.
			clearGrid();
		}
	}
	
	/// <summary>
	/// Clears the grid.
	/// </summary>
	private void clearGrid()
	{
		Transform trans = grid.transform;
		
		if (trans.childCount > 0) {	
			// Counts down so the remaining indices stay valid while children are removed.
			for (int i=trans.childCount-1; i>=0; i--) {			
				NGUITools.Destroy( trans.GetChild(i).gameObject);
			}
			
			grid.Reposition();
		}
	}
	
	private void setListSize( int width, int height)
	{
		UISprite listSprite = list.GetComponent<UISprite>();
		
		if (listSprite.width != width) {
			listSprite.width = width;
		}
		
		if (listSprite.height != height) {
			listSprite.height = height;
		}
		
		int spriteBorder = 1;
		// Example: a 300x200 sprite with a 10-wide scrollbar background gives scrollHeight 198,
		// scrollbar at (294, -100).
		int scrollHeight = listSprite.height - spriteBorder*2;
		
		if (vScrollBar.backgroundWidget.height != scrollHeight) {
			vScrollBar.backgroundWidget.height = scrollHeight;
		}
		
		Vector3 vScrollLocalPosition = vScrollBar.transform.localPosition;
		
		vScrollLocalPosition.x = listSprite.width - vScrollBar.backgroundWidget.width/2f - spriteBorder;
		vScrollLocalPosition.y = -listSprite.height/2f;
		
		vScrollBar.transform.localPosition = vScrollLocalPosition;
		
		UIPanel panel = scrollView.GetComponent<UIPanel>();
		
		Vector4 region = panel.baseClipRegion;
		
		// For the same sizes the clip region is 289x200, centred at (144.5, -100).
		region.z = listSprite.width - vScrollBar.backgroundWidget.width - spriteBorder;
		region.w = listSprite.height;
		
		region.x = region.z/2;
		region.y = -region.w/2;
		
		panel.baseClipRegion = region;
		// Each cell spans the whole visible width beside the scrollbar.
		grid.cellWidth = region.z;
	}

	private GameObject itemPrefab;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{			
		// Get button and caption.
		button = transform.Find("Button").GetComponent<UIButton>();
		caption = transform.Find("Button/Label").GetComponent<UILabel>();
		caption.text = selected;
		
		// Find list object.
		Transform listTransform = transform.Find ("List");
		
		// Get list container GameObject
		list = listTransform.gameObject;
		
		vScrollBar = listTransform.Find("VScrollBar").GetComponent<UIScrollBar>();							
		// Get scroll view interface.
		scrollView =  listTransform.Find("Scroll View").GetComponent<UIScrollView>();
	    // Get grid interface.
	    grid = scrollView.transform.Find("Grid").GetComponent<UIGrid>();
				
		// Clear items in grid, i.e. remove Item 01 Item 02 etc. witch are present in Demo.
		itemPrefab = grid.transform.GetChild(0).gameObject;
		// Detaching the first grid child keeps clearGrid from destroying it, so it can serve as
		// the entry template. The grid needs at least one child here.
		itemPrefab.transform.parent = null;

		clearGrid();
		
		setListSize( 300, 200);
		list.SetActive( false);
	}
}
