/*
 * Shows a paged leaderboard of players or clans in three modes: all, the viewer's level, and
 * clans. A tournament variant has its own title and hides the online filter and clans tab. The
 * static show methods reset paging and set flags before the shared instance builds its layout;
 * hide stores mode and online filter in UserState for the next show. Rows fill a
 * sideways-scrolling grid, PAGE_SIZE per page, each tagged with its 1-based rank. Drags and arrow
 * clicks go through onFinishImmediate to sendPageRequest, and setTopUsers takes each batch, tracks
 * the first row's offset and appends rows via addContent.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScreenTop : ScreenParent 
{
	#region implemented abstract members of ScreenParent
	private ScrollView view;
	private int currentPage;
	private int totalCount;

	/// <summary>
	/// Rows per page. The 9 here is overwritten in create by background height divided by row
	/// height.
	/// </summary>
	private int PAGE_SIZE = 9;

	private Mode mode;
	private bool filterOnline;
	private bool myClan;
	private bool tournament;
	private UIToggle onlineToggle;
	private ImageButton2Control toLeftPageButton;
	private ImageButton2Control toRightPageButton;
	private UILabel pageLabel;
	private Style style;
	private Style buttonStyle;
	private Style pageStyle;

	/// <summary>
	/// Absolute index of the first row in the grid; -1 means no batch has arrived since the last
	/// resetData.
	/// </summary>
	private int offset = -1;
	/// <summary>
	/// Exclusive end of the highest index range already requested; sendPageRequest skips any
	/// request that starts below it.
	/// </summary>
	private int lastRequiredItem;

	/// <summary>
	/// resetPanel makes the first batch after resetData reposition the whole scroll view. reset
	/// makes the next request load two pages starting at currentPage instead of one page ahead.
	/// </summary>
	private bool resetPanel = true;
	private bool reset = true;

	public ScreenTop () { }
	private static readonly ScreenTop _instance = new ScreenTop ();
	public static ScreenTop Instance {
		get {
			return _instance;
		}
	}
	
	public override void show (ScreenManager _sm)
	{
		if ( tournament ) screenName = Localization.Get( "screenGloryWall" );
		else screenName = Localization.Get( "screenTop" );
		base.show (_sm);
		
		if( _sm.gSize == GSize.G480 )
		{
			style = StyleFactory.valueOf (FontManager.Instance.a_AlternaRg.font, 14, 
			                              "FFFFFF",
			                              UILabel.Effect.Outline, Color.black, 
			                              Vector2.one);
			
			buttonStyle = StyleFactory.valueOf (FontManager.Instance.a_AlternaRg.font, 18, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
			
			pageStyle = StyleFactory.valueOf( FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one );
		}
		else
		{
			style = StyleFactory.valueOf (FontManager.Instance.a_AlternaRg.font, 18, 
			                              "FFFFFF",
			                              UILabel.Effect.Outline, Color.black, 
			                              Vector2.one);
			
			buttonStyle = StyleFactory.valueOf (FontManager.Instance.a_AlternaRg.font, 26, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
			
			pageStyle = StyleFactory.valueOf( FontManager.Instance.a_AlternaRg.font, 26, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one );
		}

		// Mode and online filter come from UserState, where hide stored them, so the screen
		// reopens on the last tab.
		mode = (Mode)UserState.Instance.TopMode;
		filterOnline = UserState.Instance.TopOptionFlag;

		create (_sm);
	}
	public static void show() 
	{
		// Paging is cleared before the shared instance is shown again, so an old grid and offset
		// do not carry into the new list.
		resetData();
		Instance.tournament = false;
		Instance.show(ScreenManager.Instance);
	}
	public static void showMyClan() 
	{
		resetData();
		// Opens on the clans tab. myClan is passed as the first argument of the next clan-list
		// request only, since sendPageRequest clears it after sending.
		UserState.Instance.TopMode = (int)Mode.CLANS;
		Instance.myClan = true;
		Instance.tournament = false;
		Instance.show(ScreenManager.Instance);
	}

	public static void showTournament() 
	{
		resetData();
		// A tournament always starts on the all-players list with the online filter off.
		UserState.Instance.TopMode = (int) Mode.ALL;
		UserState.Instance.TopOptionFlag = false;
		Instance.tournament = true;
		Instance.show(ScreenManager.Instance);
	}

	public override void hide (ScreenManager sm)
	{
		// mode and filterOnline are written back here so the next show reopens with them.
		resetData ();
		UserState.Instance.TopMode = (int)mode;
		UserState.Instance.TopOptionFlag = filterOnline;
		base.hide (sm);
	}

	/// <summary>
	/// Resets paging and offset and empties the grid, so the next batch sets offset again.
	/// </summary>
	private static void resetData() {
		Instance.currentPage = 0;
		Instance.offset = -1;
		// pageLabel and view are still null before the first create, hence the checks.
		if (Instance.pageLabel != null) Instance.pageLabel.text = "1";
		Instance.reset = true;
		Instance.resetPanel = true;
		Instance.lastRequiredItem = 0;

		if (Instance.view != null) {
			Instance.view.clearAll();
			if (Instance.view.grid != null) {
				Instance.view.grid.transform.localPosition = Vector3.zero;
				Instance.view.grid.Reposition();
			}
		}
	}

	void create (ScreenManager _sm)
	{
		UIPanel con = _sm._panel;
		GSize gSize = _sm.gSize;
		
		UIPanel p;
		int s;
		Vector4 v1, v2, v3;
		if (gSize == GSize.G480) 
		{
			// s is the row height and v1 anchors the background. v2 anchors the spacer that holds
			// the list, and v3 is the list's inset, whose y also trims the list width on both
			// sides.
			s = ScaleUtils.scaledPosition (36);
			v1 = ScaleUtils.scaledVector (new Vector4 (-55, 195, 38, -15));
			v2 = v1;
			v3 = ScaleUtils.scaledVector (new Vector4 (0, 32, 0, -32));
		}
		else
		{
			s = ScaleUtils.scaledPosition (38);
			v1 = ScaleUtils.scaledVector (new Vector4 (-77, 320, 38, -30));
			v2 = ScaleUtils.scaledVector (new Vector4 (-77, 390, 38, -100));
			v3 = ScaleUtils.scaledVector (new Vector4 (0, 0, 0, 0));
		}

		p = ScreenUtils.addPanel (con.gameObject, "panel", -1);
		this.panelScreen = p;
		UISprite basicBgSprite = ScreenUtils.addSlicedSprite (p.gameObject, "a1_bg", "a1_fight_result_table", 2, 2);
		UISprite us1 = basicBgSprite;
		AnchorsUtils.unified ( us1, p.transform, v1 );
		
		UISprite spacer = ScreenUtils.addSlicedSprite (p.gameObject, "a2_spacer", "a2_spacer", 2, 2);
		AnchorsUtils.unified (spacer, p.transform, v2);
		NGUITools.AddWidgetCollider( spacer.gameObject );

		pageLabel = ScreenUtils.addLabel (basicBgSprite.gameObject, "paging", pageStyle, (currentPage + 1) + "", UIWidget.Pivot.TopRight);
		// With a TopRight pivot at half the background size, the page number sits in the
		// background's top-right corner.
		pageLabel.transform.localPosition = new Vector3(us1.width/2, us1.height/2);
		
		WaitPanel.create (basicBgSprite.gameObject, style, basicBgSprite.gameObject);
		
		// Whole rows that fit the background height; e.g. a height of 360 with rows of 38 gives 9.
		PAGE_SIZE = us1.height / s;
		// PAGE_SIZE is passed with a vertical arrangement and horizontal movement, so each column
		// holds one page and pages scroll sideways.
		view = ScreenUtils.addScrollView (p.gameObject, spacer.transform, v3, 1, spacer.width - (int)(2f*v3.y), s, PAGE_SIZE, UIGrid.Arrangement.Vertical, UIScrollView.Movement.Horizontal, null, null, UIProgressBar.FillDirection.TopToBottom, UIAnchor.Side.Right);
		
		view.grid.transform.localPosition = Vector3.zero;
		// Row height is stretched so that PAGE_SIZE rows fill the spacer exactly.
		view.grid.cellHeight = spacer.height / PAGE_SIZE;
		
		UICenterOnChild centerOnChild = view.grid.gameObject.AddComponent<UICenterOnChild>();

		// After a drag, UICenterOnChild snaps to a row. The -100 tells onFinishImmediate to read
		// the page from that row's rank.
		view.scrollView.onDragFinished += () => onFinishImmediate(centerOnChild, -100);

		toLeftPageButton = ScreenUtils.addImageButton2Sprite(basicBgSprite.gameObject, "item", "a1_arrow-1", "a1_arrow-1-selected", UIWidget.Pivot.Left);
		
		toLeftPageButton.sprite.depth = 2;
		toLeftPageButton.sprite2.depth = 2;
		
		// Stretches the arrow's collider to the full background height, so the whole side edge
		// takes clicks.
		toLeftPageButton.collider.size += new Vector3 (0, us1.height - toLeftPageButton.collider.size.y);
		toLeftPageButton.gameObject.transform.localPosition = new Vector3 (-us1.width/2, 0);
		
		toLeftPageButton.button.addClickEvent(() => {
			// Child index of the first row of the previous page: its absolute index less offset.
			int index = (currentPage - 1) * PAGE_SIZE - this.offset;

			// Only rows already in the grid can be centered. If the previous page starts below
			// offset, the click does nothing.
			if (index >= 0) {
				centerOnChild.childIndex = index;
				view.grid.transform.GetChild(index).GetComponent<UICenterOnClick>().onClick();
				onFinishImmediate(view.grid.GetComponent<UICenterOnChild>(), currentPage-1);
			}
		});

		toRightPageButton = ScreenUtils.addImageButton2Sprite(basicBgSprite.gameObject, "item", "a1_arrow-1", "a1_arrow-1-selected", UIWidget.Pivot.Right, true);

		toRightPageButton.sprite.depth = 2;
		toRightPageButton.sprite2.depth = 2;

		toRightPageButton.collider.size += new Vector3 (0, us1.height - toRightPageButton.collider.size.y);
		
		toRightPageButton.gameObject.transform.localPosition = new Vector3 (us1.width/2, 0);
		
		toRightPageButton.button.addClickEvent(() => {
			Debug.Log("toRightPageButton currentPage=" + currentPage);
			// Absolute index of the first row of the next page; e.g. page 0 with PAGE_SIZE 9 gives
			// 9.
			int item = ((currentPage+1) * PAGE_SIZE);
			
			Debug.Log("toRightPageButton item=" + item);
			
			Debug.Log("this.offset=" + this.offset);
			Debug.Log("view.grid.transform.childCount=" + view.grid.transform.childCount);
			// Acts only if that row is loaded: with offset 0 and 18 rows, item 9 is child 9.
			// Otherwise the click is ignored.
			if (item < this.offset+view.grid.transform.childCount) {
				Debug.Log("toRightPageButton item < view.grid.transform.childCount");
				centerOnChild.childIndex = item - this.offset;
				onFinishImmediate(view.grid.GetComponent<UICenterOnChild>(), currentPage+1);
				view.grid.transform.GetChild(item-this.offset).GetComponent<UICenterOnClick>().onClick();
			} else { 
				Debug.Log("toRightPageButton else");
			}
			
		});
		
		addButtons (p.gameObject, gSize);
		// This is the same visibility rule the tab handlers apply when the mode changes.
		if ((mode == Mode.CLANS) || tournament) NGUITools.SetActive(onlineToggle.gameObject, false);
		else NGUITools.SetActive(onlineToggle.gameObject, true);
	}
	
	/// <summary>
	/// Moves to page and keeps the label and arrows in step. A page of -100 means the page is
	/// worked out from the centered row.
	/// </summary>
	private void onFinishImmediate(UICenterOnChild centerOnChild, int page) {
		Debug.Log("onFinishImmediate.page=" + page);
		if (page == -100) {
			Debug.Log ("centerOnChild.childIndex = " + centerOnChild.childIndex);
			Debug.Log ("value = " + view.grid.GetChild (centerOnChild.childIndex).GetComponent<ValueInt> ().value);
			
			// ValueInt stores the 1-based rank, so rank 9 with PAGE_SIZE 9 is still on page 0.
			page = (view.grid.GetChild (centerOnChild.childIndex).GetComponent<ValueInt> ().value - 1) / PAGE_SIZE;
			Debug.Log ("page = " + page);
		}
		// Any change of page sends a request. sendPageRequest itself drops it if that range was
		// already asked for.
		if (page > currentPage) {
			Debug.Log (currentPage + "->" + page);
			currentPage = page;
			sendPageRequest ();
		} else if (page < currentPage) {
			Debug.Log (currentPage + "->" + page);
			currentPage = page;
			sendPageRequest ();
		}
		currentPage = page;
		Debug.Log ("currentPage=" + currentPage);
		pageLabel.text = (currentPage + 1) + "";
		Debug.Log ("1pageLabel.text=" + pageLabel.text);
		showPageButtons ();
	}

	private void sendPageRequest() {
		// Example with PAGE_SIZE 9: after a reset on page 0 it asks for rows 0 to 17. Later, on
		// page 2, it asks for rows 27 to 35, one page ahead of the one shown.
		int first = PAGE_SIZE * (reset ? currentPage : currentPage + 1);
		int count = reset ? 2 * PAGE_SIZE : PAGE_SIZE;

		Debug.Log ("sendPageRequest: first="
		       + first + "; count=" + count);

		// Only ranges starting at or past lastRequiredItem go out, so going back to a loaded page
		// sends nothing. E.g. with 18 rows requested, page 1 asks from 18 and raises the mark to
		// 27.
		if (lastRequiredItem > first) return;
		lastRequiredItem = first + count;

		if (mode == Mode.CLANS) {
			Debug.Log ("clan.sendPageRequest: first="
			       + first + "; count=" + count + " myClan=" + myClan);
			NetworkManagerAsync.instance.sendClanListRequest (myClan, first, count);
			myClan = false;
		} else {
			Debug.Log ("other.sendPageRequest: first="
			       + first + "; count=" + count);
			// MY_LEVEL passes the viewer's level; the other modes pass 0.
			NetworkManagerAsync.instance.sendTopRequest (mode == Mode.MY_LEVEL ? UserState.Instance.Level : 0, filterOnline, first, count, tournament);
		}
	}

	private void showPageButtons() 
	{
		if ( currentPage == 0 )
		{
			toLeftPageButton.gameObject.SetActive(false);
			toLeftPageButton.gameObject.GetComponent<BoxCollider>().enabled = false;
		}
		else
		{
			toLeftPageButton.gameObject.SetActive(true);
			toLeftPageButton.gameObject.GetComponent<BoxCollider>().enabled = true;
		}
		
		// The right arrow shows while a later page exists. totalCount 20 with PAGE_SIZE 9 makes
		// (20+8)/9 = 3 pages, so it shows on pages 0 and 1; a totalCount of 0 hides it.
		if ( currentPage < (totalCount + PAGE_SIZE - 1) / PAGE_SIZE - 1 ) 
		{
			toRightPageButton.gameObject.SetActive(true);
			toRightPageButton.gameObject.GetComponent<BoxCollider>().enabled = true;
		}
		else
		{
			toRightPageButton.gameObject.SetActive(false);
			toRightPageButton.gameObject.GetComponent<BoxCollider>().enabled = false;
		}
	}

	/// <summary>
	/// Appends one row per item after the existing rows. offset is the absolute index of the first
	/// item, so ranks run from offset+1.
	/// </summary>
	private void addContent (bool reset, List<PacketRatingListItem> ratingItems, int offset)
	{
		Debug.Log ("addContent count=" + ratingItems.Count + " offset=" + offset);

		GameObject grid = view.grid.gameObject;

		if (mode == Mode.CLANS) {
			for (int i = 0; i < ratingItems.Count; i++) {
				PacketRatingListItem clan = ratingItems [i];

				ImageButtonControl ibc = ScreenUtils.addImageSlicedButton (grid, "item", 
				                                                           "a1_line", "a1_line-selected", 
				                                                           (int)view.grid.cellWidth, (int)view.grid.cellHeight, true);

				// ValueInt holds the 1-based rank that onFinishImmediate turns into a page.
				// UICenterOnClick lets the arrow buttons center on this row.
				ValueInt vi = ibc.gameObject.AddComponent<ValueInt>();
				vi.value = offset + i + 1;
				ibc.gameObject.AddComponent<UICenterOnClick>();


				UISprite raceMarker = addRaceMarker(ibc, FormatUtils.raceMarker( clan.race ));
				UILabel ul = ScreenUtils.addLabel( ibc.gameObject, "label", style, (offset + i + 1) + ". " + clan.name + "   " + clan.value, UIWidget.Pivot.Left, ibc.uisprite.width - raceMarker.width);
				ul.transform.localPosition = raceMarker.transform.localPosition + new Vector3 (raceMarker.width, 0);

				ibc.label = ul;
				
				// The row whose id equals ClanManager.Instance.Id is tinted green.
				if( clan.userId == ClanManager.Instance.Id ) ibc.uisprite.color = Color.green;

				// clan is declared inside the loop body, so each handler keeps its own item.
				ibc.button.addScaleEvent( () => { ScreenClanAnother.show( clan.userId ); } );
				this.view.addDragScrollView( ibc.gameObject );
			}
		} else {
			for (int i = 0; i < ratingItems.Count; i++) 
			{
				PacketRatingListItem user = ratingItems [i];

				ImageButtonControl ibc = ScreenUtils.addImageSlicedButton (grid, "item", 
				                                                           "a1_line", "a1_line-selected", 
				                                                           (int)view.grid.cellWidth, (int)view.grid.cellHeight, true);

				ValueInt vi = ibc.gameObject.AddComponent<ValueInt>();
				vi.value = offset + i + 1;
				ibc.gameObject.AddComponent<UICenterOnClick>();

				UISprite raceMarker = addRaceMarker(ibc, FormatUtils.raceMarker( user.race ));
				UILabel ul = ScreenUtils.addLabel (ibc.gameObject, "label", 
				                                   style, (offset + i + 1) + ". " + user.name + "   " + user.value,
				                                   UIWidget.Pivot.Left, ibc.uisprite.width - raceMarker.width - (int)raceMarker.border.x);
				ul.transform.localPosition = raceMarker.transform.localPosition + new Vector3 (raceMarker.width, 0);

				ibc.label = ul;
				
				// The viewer's own row is tinted green.
				if (user.userId == UserState.Instance.Id) ibc.uisprite.color = Color.green;
				ibc.button.addScaleEvent (() => {
					ScreenUserCharacter.show (user.userId);
				});
				this.view.addDragScrollView (ibc.gameObject);
			}
		}
		// Only the first batch after resetData repositions the whole view; later batches re-lay
		// just the grid.
		if ( resetPanel ) {
			resetPanel = false;
			view.reposition ();
		} else {
			view.grid.Reposition();
		}
	}

	private UISprite addRaceMarker( ImageButtonControl control, string spriteName )
	{
		UISprite raceMarker = ScreenUtils.addSprite( control.gameObject, "item", spriteName, UIWidget.Pivot.Left );
		// Puts the marker at the row's left edge plus its scaled left border.
		raceMarker.transform.localPosition = new Vector3 (-control.uisprite.width/2 + ScaleUtils.scaledPosition(control.uisprite.border.x), 0);
		return raceMarker;
	}

	private enum Mode
	{
		ALL = 0,
		MY_LEVEL = 1,
		CLANS = 2,
	}
	
	/// <summary>
	/// Builds the three mode tabs and the online checkbox in one column under an anchored Offset
	/// object.
	/// </summary>
	private void addButtons (GameObject _parent, GSize gSize)
	{
		int itemW, itemH0, itemH, toggleW, labelW;
		Vector3 movementLabel, checkBoxOffset;

		if (gSize == GSize.G480) 
		{
			labelW = ScaleUtils.scaledPosition (160);
			itemH0 = ScaleUtils.scaledPosition (43);
			itemH = ScaleUtils.scaledPosition (85);
			toggleW = ScaleUtils.scaledPosition (43);
			itemW = ScaleUtils.scaledPosition (140);

			movementLabel = ScaleUtils.scaledVector(new Vector3(35, 0, 0));
			
			checkBoxOffset = ScaleUtils.scaledVector (new Vector3 (15, -55));
		}
		else
		{
			labelW = ScaleUtils.scaledPosition (286);
			itemH0 = ScaleUtils.scaledPosition (64);
			itemH = ScaleUtils.scaledPosition (128);
			toggleW = ScaleUtils.scaledPosition (65);
			itemW = ScaleUtils.scaledPosition (220);

			movementLabel = ScaleUtils.scaledVector(new Vector3(35, 0, 0));
			
			checkBoxOffset = ScaleUtils.scaledVector (new Vector3 (30, -77));
		}

		GameObject gr = NGUITools.AddChild( _parent );
		gr.name = "item";
		ScreenUtils.addAnchor( gr );

		GameObject gr2 = NGUITools.AddChild( gr );
		gr2.name = "Offset";
		gr2.transform.localPosition = checkBoxOffset;

		// itemH is reused as the running y. The first tab is centered half a tab below Offset and
		// each later one toggleW lower; with itemH0 and toggleW both 43, tabs sit at -21, -64 and
		// -107 and the checkbox at -171.
		itemH = -itemH0/2;
		TabControl tab = ScreenUtils.addTab( gr2, "Tab 1", 1, "All", true, buttonStyle, "a1_button-scale", "a1_button-scale-selected", labelW, itemH0, (mode == Mode.ALL) );
		tab.gameObject.transform.localPosition = new Vector3(labelW/2, itemH);
		
		// Each tab is copied to its own local because tab is reassigned, and a lambda capturing
		// tab would see only the last one.
		TabControl cur = tab;
		EventDelegate.Add (cur.toggle.onChange, 
		                   new EventDelegate.Callback(() => {
			// The checks make the handler act only when this toggle is the one changing and it is
			// now on.
			if( UIToggle.current == cur.toggle && cur.toggle.value ) 
			{
				// A mode change drops all rows and paging, then loads two pages from page 0.
				mode = Mode.ALL; resetData (); sendPageRequest();
				NGUITools.SetActive(onlineToggle.gameObject, !tournament);
			}
		}));
		
		itemH -= toggleW;
		tab = ScreenUtils.addTab( gr2, "Tab 2", 1, "MyLevel", true, buttonStyle, "a1_button-scale", "a1_button-scale-selected", labelW, itemH0, (mode == Mode.MY_LEVEL) );
		tab.gameObject.transform.localPosition = new Vector3(labelW/2, itemH);
		
		TabControl cur1 = tab;
		EventDelegate.Add (cur1.toggle.onChange, new EventDelegate.Callback(() => {
			if( UIToggle.current == cur1.toggle && cur1.toggle.value ) 
			{
				mode = Mode.MY_LEVEL; resetData (); sendPageRequest();
				NGUITools.SetActive(onlineToggle.gameObject, !tournament);
			}
		}));

		itemH -= toggleW;
		tab = ScreenUtils.addTab( gr2, "Tab 3", 1, "Clans", true, buttonStyle, "a1_button-scale", "a1_button-scale-selected", labelW, itemH0, (mode == Mode.CLANS) );
		tab.gameObject.transform.localPosition = new Vector3(labelW/2, itemH);
		
		TabControl cur2 = tab;
		EventDelegate.Add (cur2.toggle.onChange, new EventDelegate.Callback(() => {
			if( UIToggle.current == cur2.toggle && cur2.toggle.value ) 
			{
				mode = Mode.CLANS; resetData (); sendPageRequest();
				NGUITools.SetActive(onlineToggle.gameObject, false);
			}
		}));
		
		itemH -= 3*toggleW/2;
		ImageButton2Control ibc = ScreenUtils.addImageButton2Sprite( gr2, "item", 
		                                    "a1_checkbox", "a1_checkbox-selected",
		                                    UIWidget.Pivot.Center,
		                                    "a1_quest-yes",
		                                    buttonStyle,
		                                    "show_only_online", true, UIWidget.Pivot.Left, movementLabel, itemW );
		ibc.gameObject.transform.localPosition = new Vector3 (ibc.sprite.GetAtlasSprite().width/2, itemH);

		// Group 0 keeps the checkbox independent of the tabs.
		this.onlineToggle = ibc.gameObject.AddComponent<UIToggle>();
		this.onlineToggle.group = 0;
		this.onlineToggle.activeSprite = ibc.sprite2;
		this.onlineToggle.value = filterOnline;
		
		// filterOnline is flipped on each click rather than read from the toggle, then the list
		// reloads from page 0.
		UIEventListener.Get( onlineToggle.gameObject ).onClick += delegate(GameObject a) {
			filterOnline = !filterOnline;
			resetData (); 
			sendPageRequest();
		};
		
		// tab now refers to the Clans tab. School users get it disabled, and a tournament hides
		// it.
		if( UserState.Instance.isSchool() ) tab.disableFull( ScreenUtils.DISABLE_COLOR, DISABLE_ALPHA );
		
		if (tournament) NGUITools.SetActive(tab.gameObject, false);
	}
	
	
	/// <summary>
	/// Takes a batch whose first item has absolute index offset. The stored offset only moves down.
	/// The first batch after a reset also sets lastRequiredItem to its end; e.g. offset 27 with 18
	/// rows gives 45.
	/// </summary>
	public void setTopUsers( List<PacketRatingListItem> page, int offset, int totalCount )
	{
		if (this.offset == -1 || offset < this.offset) {
			if (this.offset == -1) {
				this.lastRequiredItem = offset + page.Count;
				Debug.Log("lastRequiredItem : " + lastRequiredItem);
			}
			this.offset = offset;
		}

		this.totalCount = totalCount;

		WaitPanel.setVisi (false);
		Debug.Log ("view.grid.transform.childCount=" + view.grid.transform.childCount);
		Debug.Log ("this.offset=" + this.offset);
		// An empty grid with a nonzero offset means the first batch did not start at rank 1, so
		// the page comes from it. E.g. offset 27 with PAGE_SIZE 9 is page 3, shown as 4.
		if (view.grid.transform.childCount == 0 && this.offset > 0) {
			currentPage = this.offset / PAGE_SIZE;
			Debug.Log ("currentPage=" + currentPage);
			pageLabel.text = (currentPage + 1) + "";
			Debug.Log ("pageLabel.tect=" + pageLabel.text);
			// Drag-if-fits is switched on only when there are fewer entries than one page.
			this.view.scrollView.disableDragIfFits = totalCount < PAGE_SIZE;
		}
		applyFilter (page, offset);
		showPageButtons ();
	}
	
	private void applyFilter( List<PacketRatingListItem> items, int offset )
	{
		// reset is cleared after the first batch, so later requests fetch one page ahead instead
		// of two.
		addContent ( reset, items, offset );
		reset = false;
	}
	#endregion
}
