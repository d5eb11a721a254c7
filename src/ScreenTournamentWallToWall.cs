/*
 * Builds a two-team tournament screen with the start time, the prize, the level range, a roster
 * scroll view for each side, and register and refresh buttons. The static show stores the
 * tournament on the singleton and then lays everything out through show(ScreenManager) and create,
 * which calls fillCommand for each side and addButtons. Both button handlers call wait, which
 * disables the register button and shows the wait panel. refresh later swaps in new tournament
 * data, rebuilds both rosters, re-enables the register button and hides the panel. The styles and
 * tournament must be set before create runs, because the layout code reads them.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScreenTournamentWallToWall : ScreenParent
{
	/// <summary>
	/// The single shared instance, so fields such as tournament and the buttons persist between
	/// shows.
	/// </summary>
	private static readonly ScreenTournamentWallToWall _instance = new ScreenTournamentWallToWall();

	public static ScreenTournamentWallToWall Instance
	{
		get
		{
			return _instance;
		}
	}

	private ScrollView scrollLeft;

	private ScrollView scrollRight;

	private Style titleStyle;

	private Style buttonStyle;

	private Style textStyle;

	private Style contentStyle;

	/// <summary>
	/// Set by the static show before layout, read by create, fillCommand, addButtons and the click
	/// handlers, and replaced by refresh.
	/// </summary>
	private PacketTournamentStateItem tournament;

	private ImageButtonControl regButton;

	private ImageButtonControl refreshButton;

	public override void show(ScreenManager _sm)
	{
		screenName = Localization.Get("walltoWall");
		base.show(_sm);
		if (_sm.gSize == GSize.G480)
		{
			titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
			buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
			textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
			contentStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
		}
		else
		{
			titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
			buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
			textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
			contentStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 22, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
		}
		create(_sm);
	}

	public static void show(PacketTournamentStateItem tournament, bool refresh)
	{
		// Must be assigned before show, since create immediately reads timeStart, prize and player
		// lists from it.
		ScreenTournamentWallToWall.Instance.tournament = tournament;
		ScreenTournamentWallToWall.Instance.show(ScreenManager.Instance);
		// With refresh set, wait disables registering and shows the wait panel before the hero
		// request goes out; refresh hides the panel again.
		if (refresh)
		{
			ScreenTournamentWallToWall.Instance.wait();
			NetworkManagerAsync.instance.sendTournamentHeroRequest();
		}
	}

	private void create(ScreenManager _sm)
	{
		UIPanel rootPanel = _sm._panel;
		GSize gSize = _sm.gSize;
		UIPanel panel = panelScreen = ScreenUtils.addPanel(rootPanel.gameObject, "panel", -1);
		int infoY;
		int titleInset;
		if (gSize == GSize.G480)
		{
			infoY = -ScaleUtils.scaledPosition(54);
			titleInset = ScaleUtils.scaledPosition(240);
		}
		else
		{
			infoY = -ScaleUtils.scaledPosition(78);
			titleInset = ScaleUtils.scaledPosition(400);
		}
		// The start time arrives as a Java timestamp and is converted before formatting into the
		// localized text.
		string timeText = FormatUtils.localizeFormat("tournament_time", TimeConverter.fromJavaTimestamp(tournament.timeStart));
		UILabel timeLabel = ScreenUtils.addLabel(panel.gameObject, "time", contentStyle, timeText, UIWidget.Pivot.TopLeft);
		timeLabel.transform.localPosition = new Vector3(0f, infoY);
		// A real-money prize shows the platinum sprite; otherwise only the largest nonzero game
		// denomination is shown, e.g. 3 gold and 50 silver displays "3, " with the gold sprite,
		// and an all-zero amount falls through to bronze.
		if (tournament.moneyReal > 0)
		{
			UISprite moneySprite = ScreenUtils.addSprite(panel.gameObject, "money", "a1_money-platinum", UIWidget.Pivot.BottomLeft);
			string moneyText = tournament.moneyReal.ToString();
			UILabel moneyLabel = ScreenUtils.addLabel(panel.gameObject, "money-value", contentStyle, moneyText + ", ", UIWidget.Pivot.TopRight);
			moneyLabel.transform.localPosition = new Vector3(0f, infoY);
			// The sprite is anchored to the left of the label's transform, and the label text ends
			// in ", " to separate the prize from the time text.
			AnchorsUtils.unified(moneySprite, moneyLabel.transform, new Vector4((float)(moneySprite.height / 2), -moneySprite.width, (float)(-moneySprite.height / 2), 0f), new Vector4(0.5f, 0f, 0.5f, 0f));
		}
		else
		{
			FormatUtils.convertMoney(tournament.moneyGame, out var gold, out var silver, out var bronze);
			string spriteName;
			string moneyText;
			if (gold > 0)
			{
				spriteName = "a1_money-gold";
				moneyText = gold.ToString();
			}
			else if (silver > 0)
			{
				spriteName = "a1_money-silver";
				moneyText = silver.ToString();
			}
			else
			{
				spriteName = "a1_money-bronze";
				moneyText = bronze.ToString();
			}
			UISprite moneySprite = ScreenUtils.addSprite(panel.gameObject, "money", spriteName, UIWidget.Pivot.BottomLeft);
			UILabel moneyLabel = ScreenUtils.addLabel(panel.gameObject, "money-value", contentStyle, moneyText + ", ", UIWidget.Pivot.TopRight);
			moneyLabel.transform.localPosition = new Vector3(0f, infoY);
			AnchorsUtils.unified(moneySprite, moneyLabel.transform, new Vector4((float)(moneySprite.height / 2), -moneySprite.width, (float)(-moneySprite.height / 2), 0f), new Vector4(0.5f, 0f, 0.5f, 0f));
		}
		// Created hidden; wait shows it and refresh hides it.
		WaitPanel.create(panel.gameObject, titleStyle, new Vector3(0f, (float)(-ScreenUtils.screenHeight / 2)));
		WaitPanel.setVisi(false);
		// Both scroll views must exist before addButtons, which anchors the register button to the
		// right panel and the refresh button to the left one.
		scrollLeft = fillCommand(gSize, panel.gameObject, left: true);
		scrollRight = fillCommand(gSize, panel.gameObject, left: false);
		GameObject buttonRow = addButtons(panel.gameObject, gSize, scrollRight.panel.gameObject, scrollLeft.panel.gameObject);
		// The title spans both panels minus an inset, e.g. panels 300 wide each with an inset of
		// 400 give 200, and sits at the height of the button row.
		int titleWidth = (int)(scrollLeft.panel.width + scrollRight.panel.width - (float)titleInset);
		UILabel titleLabel = ScreenUtils.addLabel(panel.gameObject, "title", textStyle, ScreenTournamentRegistration.formatLevels(tournament), UIWidget.Pivot.Center, titleWidth, 2, 1);
		titleLabel.transform.localPosition = new Vector3(0f, buttonRow.transform.localPosition.y);
	}

	public void refresh(PacketTournamentStateItem newTournament)
	{
		// A null update keeps the old data but marks the user as unregistered; otherwise the new
		// packet replaces the tournament entirely.
		if (newTournament == null)
		{
			tournament.isRegistered = false;
		}
		else
		{
			tournament = newTournament;
		}
		// Each roster is cleared before refilling, and a null player list leaves that side empty.
		scrollLeft.clearAll();
		if (tournament.playersL != null)
		{
			fillPlayers(scrollLeft, tournament.playersL);
		}
		scrollRight.clearAll();
		if (tournament.playersR != null)
		{
			fillPlayers(scrollRight, tournament.playersR);
		}
		// Undoes the disable done by wait and relabels the button for the current registration
		// state.
		regButton.enableFull(onRegisterClickAction);
		string text = ScreenTournamentRegistration.registerString(tournament);
		regButton.label.text = text;
		WaitPanel.setVisi(false);
	}

	/// <summary>
	/// Builds one team panel, with the left and right variants mirrored. The anchors place it in
	/// the left or right half of the parent, and the margins swap their inner insets. The scroll
	/// bar sits on the outer side, a team title sits above, name and level headers and a delimiter
	/// are added, and then the side's players are filled in.
	/// </summary>
	private ScrollView fillCommand(GSize gSize, GameObject _parent, bool left)
	{
		int cellHeight;
		int nameOffset;
		int levelOffset;
		int delimiterOffset;
		int delimiterHeight;
		int scrollBarOffset;
		Vector4 margins;
		if (gSize == GSize.G480)
		{
			cellHeight = ScaleUtils.scaledPosition(30);
			nameOffset = ScaleUtils.scaledPosition(20);
			levelOffset = -ScaleUtils.scaledPosition(20);
			delimiterOffset = -ScaleUtils.scaledPosition(26);
			delimiterHeight = ScaleUtils.scaledPosition(6);
			scrollBarOffset = -ScaleUtils.scaledPosition(33);
			margins = ((!left) ? ScaleUtils.scaledVector(new Vector4(-70f, 2f, 75f, -15f)) : ScaleUtils.scaledVector(new Vector4(-70f, 15f, 75f, -2f)));
		}
		else
		{
			cellHeight = ScaleUtils.scaledPosition(40);
			nameOffset = ScaleUtils.scaledPosition(40);
			levelOffset = -ScaleUtils.scaledPosition(40);
			delimiterOffset = -ScaleUtils.scaledPosition(36);
			delimiterHeight = ScaleUtils.scaledPosition(6);
			scrollBarOffset = -ScaleUtils.scaledPosition(45);
			margins = ((!left) ? ScaleUtils.scaledVector(new Vector4(-104f, 5f, 111f, -30f)) : ScaleUtils.scaledVector(new Vector4(-104f, 30f, 111f, -5f)));
		}
		Vector4 anchors = ((!left) ? new Vector4(1f, 0.5f, 0f, 1f) : new Vector4(1f, 0f, 0f, 0.5f));
		UISprite background = ScreenUtils.addSlicedSprite(_parent, left ? "bg-left" : "bg-right", "a1_bg", 2, 2, UIWidget.Pivot.Center, 1);
		UISprite frame = background;
		AnchorsUtils.unified(frame, _parent.transform, margins, anchors);
		// Gives the background a collider so it receives touches.
		NGUITools.AddWidgetCollider(background.gameObject);
		ScrollView scrollView = ScreenUtils.addScrollView(_parent, background.transform, new Vector4(scrollBarOffset, 0f), 1, frame.width, cellHeight, 1, UIGrid.Arrangement.Horizontal, UIScrollView.Movement.Vertical, "a1_scroll", "a1_scroll-handler", UIProgressBar.FillDirection.TopToBottom, left ? UIAnchor.Side.Left : UIAnchor.Side.Right);
		UILabel label = ScreenUtils.addLabel(_parent, "item", titleStyle, (!left) ? Localization.Get("team_2") : Localization.Get("team_1"), UIWidget.Pivot.Bottom, 2);
		ScreenUtils.addAnchor(label.gameObject, background.gameObject, Vector2.zero, UIAnchor.Side.Top);
		label = ScreenUtils.addLabel(_parent, "item", titleStyle, Localization.Get("name"), UIWidget.Pivot.TopLeft, 2);
		ScreenUtils.addAnchorWithPixelOffset(label.gameObject, background.gameObject, new Vector2(nameOffset, (0f - label.localSize.y) / 2f), UIAnchor.Side.TopLeft);
		label = ScreenUtils.addLabel(_parent, "item", titleStyle, Localization.Get("level"), UIWidget.Pivot.TopRight, 2);
		ScreenUtils.addAnchorWithPixelOffset(label.gameObject, background.gameObject, new Vector2(levelOffset, (0f - label.localSize.y) / 2f), UIAnchor.Side.TopRight);
		GameObject delimiter = ScreenUtils.addSlicedSprite(background.gameObject, "a1_delimiter", "a1_delimiter", frame.width, delimiterHeight, UIWidget.Pivot.Top, 2).gameObject;
		ScreenUtils.addAnchorWithPixelOffset(delimiter, background.gameObject, new Vector2(0f, delimiterOffset), UIAnchor.Side.Top);
		fillPlayers(scrollView, left ? tournament.playersL : tournament.playersR);
		return scrollView;
	}

	/// <summary>
	/// Does nothing when the screen manager, scroll view or list is missing, so callers may pass
	/// null player lists.
	/// </summary>
	private void fillPlayers(ScrollView scroll, List<PacketTournamentPlayer> players)
	{
		if (ScreenManager.Instance == null || scroll == null || players == null)
		{
			return;
		}
		int padding;
		if (ScreenManager.Instance.gSize == GSize.G480)
		{
			padding = ScaleUtils.scaledPosition(15);
		}
		else
		{
			padding = ScaleUtils.scaledPosition(30);
		}
		GameObject gridObject = scroll.grid.gameObject;
		foreach (PacketTournamentPlayer player in players)
		{
			// A per-row copy is captured by the click delegate, which opens that player's
			// character screen.
			PacketTournamentPlayer localPlayer = player;
			ImageButtonControl item = ScreenUtils.addImageSlicedButton(gridObject, "item", "a1_line", "a1_line-selected", (int)scroll.grid.cellWidth, (int)scroll.grid.cellHeight, null, null, UIWidget.Pivot.Center, Vector3.zero);
			item.button.addScaleEvent(delegate
			{
				ScreenUserCharacter.showWithCheckOnSelf(localPlayer.userId);
			});
			UILabel nameLabel = ScreenUtils.addLabel(item.gameObject, "name", textStyle, localPlayer.name, UIWidget.Pivot.Left);
			// The name starts at the cell's left edge plus padding, e.g. a cell 400 wide with
			// padding 30 puts it at -170; the level mirrors this at +170.
			nameLabel.transform.localPosition = new Vector3(0f - scroll.grid.cellWidth / 2f + (float)padding, 0f);
			GameObject raceMarker = ScreenUtils.addSprite(item.gameObject, "race", FormatUtils.raceMarker(localPlayer.race), UIWidget.Pivot.Right).gameObject;
			ScreenUtils.addAnchorWithPixelOffset(raceMarker, nameLabel.gameObject, Vector2.zero, UIAnchor.Side.Left);
			UILabel levelLabel = ScreenUtils.addLabel(item.gameObject, "level", textStyle, localPlayer.level.ToString(), UIWidget.Pivot.Right);
			levelLabel.transform.localPosition = new Vector3(scroll.grid.cellWidth / 2f - (float)padding, 0f);
			// Lets a drag that starts on a row scroll the list instead of being swallowed by the
			// button.
			scroll.addDragScrollView(item.gameObject);
		}
		// Lays out the newly added rows in the grid.
		scroll.reposition();
	}

	/// <summary>
	/// anchor is the right roster panel and anchor1 the left one. Each button hangs below its
	/// panel's bottom corner, offset inward by half its width and down by two thirds of its height,
	/// e.g. 200 by 65 gives an offset of 100 and 43 after integer division. Returns the refresh
	/// button so create can align the title with it.
	/// </summary>
	private GameObject addButtons(GameObject _parent, GSize gSize, GameObject anchor, GameObject anchor1)
	{
		int width;
		int height;
		if (gSize == GSize.G480)
		{
			width = ScaleUtils.scaledPosition(120);
			height = ScaleUtils.scaledPosition(45);
		}
		else
		{
			width = ScaleUtils.scaledPosition(200);
			height = ScaleUtils.scaledPosition(65);
		}
		string text = ScreenTournamentRegistration.registerString(tournament);
		regButton = ScreenUtils.addImageSlicedButton(_parent, "item", "a1_button-scale", "a1_button-scale-selected", width, height, buttonStyle, text, false, UIWidget.Pivot.Center, Vector3.zero);
		// The label depth is set above the sprite so the text draws on top of the button image.
		regButton.uisprite.depth = 1;
		regButton.label.depth = 2;
		ScreenUtils.addAnchorWithPixelOffset(regButton.gameObject, anchor, new Vector2(-width / 2, -2 * height / 3), UIAnchor.Side.BottomRight);
		regButton.button.addClickEvent(onRegisterClickAction);
		refreshButton = ScreenUtils.addImageSlicedButton(_parent, "item", "a1_button-scale", "a1_button-scale-selected", width, height, buttonStyle, "refresh", true, UIWidget.Pivot.Center, Vector3.zero);
		refreshButton.uisprite.depth = 1;
		refreshButton.label.depth = 2;
		ScreenUtils.addAnchorWithPixelOffset(refreshButton.gameObject, anchor1, new Vector2(width / 2, -2 * height / 3), UIAnchor.Side.BottomLeft);
		refreshButton.button.addClickEvent(onRefreshClickAction);
		return refreshButton.gameObject;
	}

	private void onRegisterClickAction()
	{
		// The toggle and wait run only when the constraint check invokes the callback.
		ScreenTournamentRegistration.checkTournamentRegisterConstrains(tournament, delegate
		{
			ScreenTournamentRegistration.toggleRegister(tournament);
			wait();
		});
	}

	private void onRefreshClickAction()
	{
		wait();
		NetworkManagerAsync.instance.sendTournamentHeroRequest();
	}

	private void wait()
	{
		// Blocks repeated register clicks until refresh re-enables the button.
		disable(regButton);
		WaitPanel.setVisi(true);
	}

	public override void onBackPressed()
	{
		// While the user holds a tournament, back leads to the location screen instead of the
		// default back behaviour.
		if (UserState.Instance.Tournament == null)
		{
			base.onBackPressed();
		}
		else
		{
			ScreenLocation.Instance.show(ScreenManager.Instance);
		}
	}
}
