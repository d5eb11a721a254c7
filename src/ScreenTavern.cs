/*
 * Shows the member list of one tavern chat room. A caller sets the room name with setChatName and
 * then calls the static show with a chat id. show picks the localized screen title from that id,
 * builds the background, title and scroll grid, shows the wait panel and sends a user-list request
 * for the id. init fills the grid: it hides the wait panel, clears the grid and adds one button
 * per user. The class uses one shared instance, so chatId, chatName and the view carry over
 * between openings.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScreenTavern : ScreenParent 
{
	#region implemented abstract members of ScreenParent
	/// <summary>
	/// Room id sent in the user-list request. Ids 5, 4 and 7 pick their own titles in show; any
	/// other id gets the main tavern title.
	/// </summary>
	private int chatId;
	private List<PacketChatUserListItem> userList;
	private ScrollView view;

	private Style titleStyle;
	private Style style;

	/// <summary>
	/// Appended to the title in create, so it must be set before show to appear. It keeps its last
	/// value on later openings.
	/// </summary>
	private string chatName = string.Empty;

	public ScreenTavern () { }
	private static readonly ScreenTavern _instance = new ScreenTavern ();
	public static ScreenTavern Instance {
		get {
			return _instance;
		}
	}

	public override void show (ScreenManager _sm)
	{
		if ( chatId == 5 )
		{
			screenName = Localization.Get ( "tavernChat" );
		}
		else if ( chatId == 4 )
		{
			screenName = Localization.Get ( "tavernBackyard" );
		}
		else if ( chatId == 7 )
		{
			screenName = Localization.Get ( "tavernModerator" );
		}
		else
		{
			screenName = Localization.Get ( "tavernMain" );
		}
		base.show (_sm);

		// The G480 layout uses smaller fonts: 14 and 18 here, against 18 and 24 otherwise.
		if( _sm.gSize == GSize.G480 )
		{
			style = StyleFactory.valueOf (FontManager.Instance.a_AlternaRg.font, 14, 
			                              "FFFFFF",
			                              UILabel.Effect.Outline, Color.black, 
			                              Vector2.one);
			titleStyle = StyleFactory.valueOf (FontManager.Instance.a_AlternaRg.font, 18, 
			                                   "FFDAB5",
			                                   UILabel.Effect.Outline, Color.black, 
			                                   Vector2.one);
		}
		else
		{
			style = StyleFactory.valueOf (FontManager.Instance.a_AlternaRg.font, 18, 
			                              "FFFFFF",
			                              UILabel.Effect.Outline, Color.black, 
			                              Vector2.one);
			titleStyle = StyleFactory.valueOf (FontManager.Instance.a_AlternaRg.font, 24, 
			                                   "FFDAB5",
			                                   UILabel.Effect.Outline, Color.black, 
			                                   Vector2.one);
		}
		// create must run before the request goes out, because init fills the view that create
		// builds.
		create (_sm);
		WaitPanel.setVisi (true);
		NetworkManagerAsync.instance.sendChatUserList (chatId);
	}
	public void setChatName( string chatName )
	{
		this.chatName = chatName;
	}
	
	public static void show( int chatId ) 
	{
		Instance.chatId = chatId;
		Instance.show( ScreenManager.Instance );
	}

	void create (ScreenManager _sm)
	{
		UIPanel con = _sm._panel;
		GSize gSize = _sm.gSize;
		UIPanel p;
		int s;
		Vector4 p2;
		if (gSize == GSize.G480) 
		{
			// s and p2 are scaled per layout size: s goes to addScrollView, and p2 insets the
			// background from the panel.
			s = ScaleUtils.scaledPosition (38);
			p2 = ScaleUtils.scaledVector (new Vector4 (-55, 15, 20, -15));
		}
		else
		{
			s = ScaleUtils.scaledPosition (42);
			p2 = ScaleUtils.scaledVector (new Vector4 (-77, 30, 30, -30));
		}
		p = ScreenUtils.addPanel (con.gameObject, "panel", -1);
		this.panelScreen = p;
		UISprite basicBgSprite = ScreenUtils.addSlicedSprite (p.gameObject, "a1_bg", "a1_bg", 2, 2);
		UISprite us1 = basicBgSprite;
		AnchorsUtils.unified( us1, p.transform, p2 );
		NGUITools.AddWidgetCollider( us1.gameObject );

		// The title reads as the localized tavern word, a comma and the room name.
		string title = Localization.Get( "tavern" ) + ", " + chatName;
		UILabel ul3 = ScreenUtils.addLabelLocalized( basicBgSprite.gameObject, "item", titleStyle, title, UIWidget.Pivot.Top );
		AnchorsUtils.unified (ul3, basicBgSprite.transform, new Vector4 (-ScreenUtils.topLeft.y, 0f, -ScreenUtils.topLeft.y - ul3.height), new Vector4 (1, 0, 1, 1));
		// The list is anchored below the title by the title's height, so the title label must
		// exist before this call.
		view = ScreenUtils.addScrollView (p.gameObject, basicBgSprite.transform, new Vector4 (-ScreenUtils.topLeft.y - ul3.height, 0), 1, us1.width / 2, s, 2, UIGrid.Arrangement.Horizontal, UIScrollView.Movement.Vertical, "a1_scroll", "a1_scroll-handler", UIProgressBar.FillDirection.TopToBottom, UIAnchor.Side.Left);

		// The wait panel is parented to the list's own panel rather than the screen panel.
		WaitPanel.create( view.panel.gameObject, style, view.panel.gameObject );
	}
	void addContent (GSize gSize)
	{
		int i2;
		if (gSize == GSize.G480) 
		{
			// i2 is the race marker's left margin inside each row; the marker is anchored from i2
			// to i2 plus its own width.
			i2 = ScaleUtils.scaledPosition (12);
		}
		else
		{
			i2 = ScaleUtils.scaledPosition (20);
		}

		foreach ( PacketChatUserListItem user in userList )
		{
			ImageButtonControl ibc = ScreenUtils.addImageSlicedButton (view.grid.gameObject, "item", "a1_line", "a1_line-selected", (int) view.grid.cellWidth, (int) view.grid.cellHeight);
			UILabel ul = ScreenUtils.addLabel (ibc.gameObject, "label", style, user.name, UIWidget.Pivot.Center);
			ibc.label = ul;
			UISprite us = ScreenUtils.addSprite (ibc.gameObject, "img", FormatUtils.raceMarker( user.race ), UIWidget.Pivot.Center);
			AnchorsUtils.ResetAndUpdate( AnchorsUtils.anchor( AnchorsUtils.anchor(us, us.leftAnchor, ibc.uisprite.transform, 0, i2), us.rightAnchor, ibc.uisprite.transform, 0, i2 + us.width ) );
			// Copied into a local so each click handler opens its own user's character screen.
			long userId = user.userId;
			ibc.button.addClickEvent( () => { ScreenUserCharacter.show( userId ); } );
			// The viewer's own entry gets a green name.
			if( user.userId == UserState.Instance.Id ) ibc.label.color = Color.green;
			this.view.addDragScrollView( ibc.gameObject );
		}
		this.view.reposition ();
	}

	public void init(int chatId, List<PacketChatUserListItem> userList)
	{
		this.chatId = chatId;
		this.userList = userList;
		WaitPanel.setVisi ( false );
		// Clearing first keeps rows from an earlier list from piling up when init runs again.
		this.view.clearAll ();
		ScreenManager _sm = ScreenManager.Instance;
		addContent (_sm.gSize);
	}
	#endregion
}
