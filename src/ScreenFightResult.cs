/*
 * Builds the post-fight result screen: two fighter tables (left and right), a panel with the money
 * won, a list of trophies and a forward button. A caller first stores the fight data with setData,
 * then calls show, which picks text styles by screen size and builds the whole panel tree through
 * create. The styles and data fields are shared state read by every builder method, so setData
 * must come before show. Each table row shows a fighter's name, an optional race marker, hits, and
 * either experience or a leaver sprite, plus like/dislike buttons that send a vote and rebuild
 * themselves on each click. Both the forward button and a back press send the result
 * acknowledgement and return to the location screen.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScreenFightResult : ScreenParent
{
    private ScrollView fightResultView;

    /// <summary>
    /// Created eagerly and reused, so field values from an earlier setData stay in place until the
    /// next setData overwrites them.
    /// </summary>
    private static readonly ScreenFightResult _instance = new ScreenFightResult ();
    public static ScreenFightResult Instance {
        get {
            return _instance;
        }
    }
	
    /// <summary>
    /// When true the left table is titled "winners" and the right "defeated"; when false the titles
    /// swap.
    /// </summary>
    public bool isFirstWinner;
    public List<PacketFightResultItem> left;
    public List<PacketFightResultItem> right;
    /// <summary>
    /// Read by index as 3 platinum, 2 gold, 1 silver, 0 bronze, so it needs at least four entries
    /// when the drop panel is built.
    /// </summary>
    public int[] money;
	/// <summary>
	/// Null gives an empty trophy list; an id of 0 becomes a "not_enough_space" row; an id the
	/// client does not know is skipped.
	/// </summary>
	private List<int> trophieTypeIds;
	/// <summary>
	/// When true, rows get no like/dislike buttons.
	/// </summary>
	private bool selectionFight;
	/// <summary>
	/// When true, leaving the screen locks the location screen after showing it.
	/// </summary>
	private bool block;

	private Style textStyle;
	private Style titleStyle;
	private Style tabStyle;
	private Style trophieStyle;
	private Style buttonStyle;

	/// <summary>
	/// Stores the references as given, without copying the lists or the array; show and all
	/// builders read these fields later.
	/// </summary>
	public void setData(bool _isFirstWinner, List<PacketFightResultItem> _left, List<PacketFightResultItem> _right, int[] _money, List<int> _trophieTypeIds, bool _selectionFight, bool _block)
	{
		this.isFirstWinner = _isFirstWinner;
		this.left = _left;
		this.right = _right;
		this.money = _money;
		this.trophieTypeIds = _trophieTypeIds;
		this.selectionFight = _selectionFight;
		this.block = _block;
	}

    public override void show(ScreenManager _sm)
    {
		this.screenName = Localization.Get("screenFightResult");
        base.show(_sm);
        // G480 gets smaller font sizes; every other size gets the larger set. The styles must be
        // assigned before create, because the builders read them.
        if (_sm.gSize == GSize.G480) {
            textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFFFFF", UILabel.Effect.Outline, Color.black, new Vector2(1,1));
            buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "F2CE3D", UILabel.Effect.Outline, Color.black, new Vector2(1,1));
            titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFDAB5", UILabel.Effect.Outline, Color.black, new Vector2(1,1));
            tabStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFDAB5", UILabel.Effect.Outline, Color.black, new Vector2(1,1));
            trophieStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFDAB5", UILabel.Effect.Outline, Color.black, new Vector2(1,1));
        } else {
            textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, new Vector2(1,1));
            titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "FFDAB5", UILabel.Effect.Outline, Color.black, new Vector2(1,1));
            buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 26, "F2CE3D", UILabel.Effect.Outline, Color.black, new Vector2(1,1));
            tabStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "FFDAB5", UILabel.Effect.Outline, Color.black, new Vector2(1,1));
			trophieStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "FFDAB5", UILabel.Effect.Outline, Color.black, new Vector2(1,1));
		}

        // The new panel becomes panelScreen, the root that holds every widget built for this
        // screen.
        FightResultControl ffc = create(_sm, 20, 20, 10, this.money, this.isFirstWinner);
        panelScreen = ffc.panel;
        ScreenParent.screenUnDark();

        // Кидаем на случай, если игра не очистила стек.
        ScreenFight.Instance.destroyFightControl();
	}

	/// <summary>
	/// Also invoked by the forward button. The acknowledgement is sent before switching screens,
	/// and the lock comes last so it follows the location screen being shown.
	/// </summary>
	public override void onBackPressed ()
	{
		Debug.Log("onBackPressed!!! " + this.block);
		UserState.Instance.AtFightScreens = false;
		NetworkManagerAsync.instance.sendFightResultOk();
		ScreenLocation.Instance.show(ScreenManager.Instance);
		if (this.block) {
			ScreenParent.screenLock(ScreenManager.Instance);
		}
	}

	private FightResultControl create(
		ScreenManager _sm,
		int tableLengthLeft,
		int tableLengthRight,
		int dropLength,
		int[] money,
		bool isFirstWinner
		)
	{
        UIPanel parent = _sm._panel;
        FightResultControl ffc = new FightResultControl();
        UIPanel panel = ScreenUtils.addPanel(parent.gameObject, "fightFinishPanel", -1);
        ffc.panel = panel;
        // The right table gets the negated flag, so exactly one side is titled "winners".
        createFightResultTable(_sm, panel.gameObject, "tableLeft", false, left, isFirstWinner);
        createFightResultTable(_sm, panel.gameObject, "tableRight", true, right, !isFirstWinner);
        createFightResultDrop(_sm, panel.gameObject, ffc);

		ScreenUtils.addSound(panel.gameObject, "use_scroll", true);
        return ffc;
	}
	
    /// <summary>
    /// Lays out up to four money labels two per row, highest coin first. A zero or negative amount
    /// creates nothing and takes no slot; its array entry stays null. Example: money {7, 3, 5, 0}
    /// skips platinum; gold goes at the start position; after it count is 1 (odd) and the position
    /// moves right by posX; silver goes there, count becomes 2 (even) and the position moves back
    /// left by posX and down by silver's label height; bronze then starts the second row.
    /// </summary>
    private UILabel[] createFightFinishMoney(GameObject parent, GSize gSize, int[] money)
    {
        UILabel[] lbls = new UILabel[4];

        int posX;
        Vector3 posMoney;
        if (gSize == GSize.G480) {
            posX = ScaleUtils.scaledPosition(60);
            posMoney = ScaleUtils.scaledVector(new Vector3(115, 36, 0));
        } else {
            posX = ScaleUtils.scaledPosition(80);
            posMoney = ScaleUtils.scaledVector(new Vector3(218, 45, 0));
        }
        int count = 0;

        UILabel lbl = createMoneyLabel(parent, "a1_money-platinum", money[3], posMoney);
        lbls[0] = lbl;
        if (lbl != null) {
            count++;
            posMoney = shift(count, posX, lbl.localSize.y, posMoney);
        }
        lbl = createMoneyLabel(parent, "a1_money-gold",     money[2], posMoney);
        lbls[1] = lbl;
        if (lbl != null) {
            count++;
            posMoney = shift(count, posX, lbl.localSize.y, posMoney);
        }
        lbl = createMoneyLabel(parent, "a1_money-silver",   money[1], posMoney);
        lbls[2] = lbl;
        if (lbl != null) {
            count++;
            posMoney = shift(count, posX, lbl.localSize.y, posMoney);
        }
        // Bronze is placed last, so the position needs no further shift.
        lbl = createMoneyLabel(parent, "a1_money-bronze",   money[0], posMoney);
        lbls[3] = lbl;
        return lbls;
    }
    /// <summary>
    /// An odd count moves right to the second column. An even count moves back left by the same dx
    /// and down by dy, which starts a new row.
    /// </summary>
    private Vector3 shift(int count, int dx, float dy, Vector3 pos)
    {
        if (count % 2 == 0) {
            pos -= new Vector3(dx, dy, 0);
        } else {
            pos += new Vector3(dx, 0, 0);
        }
        return pos;
    }

    /// <summary>
    /// Returns null for amounts of 0 or less so callers can skip the shift. Otherwise the coin
    /// sprite is placed at pos and the amount label is anchored to the sprite's right side.
    /// </summary>
    private UILabel createMoneyLabel(GameObject parent, string spriteName, int money, Vector3 pos)
    {
        if (money > 0) {
            GameObject sprite = ScreenUtils.addSprite(parent, "sprite-" + spriteName, spriteName, UIWidget.Pivot.TopLeft, 2).gameObject;
            sprite.transform.localPosition = pos;
            UILabel lbl = ScreenUtils.addLabel(parent, "label-" + spriteName, textStyle, money.ToString(), UIWidget.Pivot.Left, 2);
            ScreenUtils.addAnchor(lbl.gameObject, sprite, Vector2.zero, UIAnchor.Side.Right);
            return lbl;
        }
        return null;
	}

    /// <summary>
    /// Adds the "winners" or "defeated" title for one side, then the table itself. The anchor
    /// vectors differ only in their second and fourth components, 0 to 0.5 for the left table and
    /// 0.5 to 1 for the right, so each title is anchored to its own part of the parent.
    /// </summary>
    private void createFightResultTable(
        ScreenManager _sm,
        GameObject parent,
        string name,
        bool _isRightPanel, 
        List<PacketFightResultItem> _items,
		bool _isWinners)
    {
        UILabel title;
        if(_isWinners) {
            title = ScreenUtils.addLabelLocalized(parent, "item", tabStyle, "winners", UIWidget.Pivot.Bottom);
        } else {
            title = ScreenUtils.addLabelLocalized(parent, "item", tabStyle, "defeated", UIWidget.Pivot.Bottom);
        }
        Vector4 offset;
        GSize gSize = ScreenManager.Instance.gSize;
        if (gSize == GSize.G480) {
            offset = ScaleUtils.scaledVector(new Vector4(0, 0, -70, 0));
        } else {
            offset = ScaleUtils.scaledVector(new Vector4(0, 0, -104, 0));
        }
        // The horizontal offset of -70 or -104 scaled units matches the background offsets used
        // for the tables in createFightResultScrollview.
        Vector4 anchors = !_isRightPanel ? new Vector4(1, 0, 1, 0.5f) : new Vector4(1, 0.5f, 1, 1);
        AnchorsUtils.unified(title, parent.transform, offset, anchors);

        createFightResultScrollview(parent, _isRightPanel, _sm.gSize, _items);
    }

    private void createFightResultDrop(ScreenManager _sm, GameObject parent, FightResultControl ffc)
    {
        createFightResultDropScrollview(parent, _sm.gSize, ffc);
    }

	/// <summary>
	/// Builds one fighter table: an anchored background, three column headers (name, loss,
	/// experience), a delimiter line, and a scroll view that the private overload fills with rows.
	/// On G480 the headers are placed around the centre at ±46 scaled units; on other sizes they
	/// are measured from the background's left and right edges.
	/// </summary>
	public ScrollView createFightResultScrollview(
        GameObject _parent,
        bool _isRightPanel,
        GSize gSize,
        List<PacketFightResultItem> _items
		)
    {
        int width, titleOffsetX, captionOffsetX, delimiterY, bgOffsetY;
        Vector4 offsets;
        
        if (gSize == GSize.G480) {
            width = ScaleUtils.scaledPosition(33);
            titleOffsetX = ScaleUtils.scaledPosition(39);
            captionOffsetX = -ScaleUtils.scaledPosition(40);
            delimiterY = ScaleUtils.scaledPosition(5);
            bgOffsetY = -ScaleUtils.scaledPosition(20);
            // The left and right tables swap the second and fourth offset values (15/-2 against
            // 2/-15, or 30/-5 against 5/-30), leaving a gap on the side where the two tables meet.
            offsets = !_isRightPanel ? ScaleUtils.scaledVector(new Vector4(-70, 15, 125, -2)) : ScaleUtils.scaledVector(new Vector4(-70, 2, 125, -15));
        } else {
            width = ScaleUtils.scaledPosition(33);
            titleOffsetX = ScaleUtils.scaledPosition(60);
            captionOffsetX = -ScaleUtils.scaledPosition(40);
            delimiterY = ScaleUtils.scaledPosition(6);
            bgOffsetY = -ScaleUtils.scaledPosition(35);
            offsets = !_isRightPanel ? ScaleUtils.scaledVector(new Vector4(-104, 30, 170, -5)) : ScaleUtils.scaledVector(new Vector4(-104, 5, 170, -30));
        }
        Vector4 anchors = !_isRightPanel ? new Vector4(1, 0, 0, 0.5f) : new Vector4(1, 0.5f, 0, 1);
        
        var bg = ScreenUtils.addSlicedSprite(_parent, !_isRightPanel ? "bg-left" : "bg-right" , "a1_bg",
			2, 2, UIWidget.Pivot.Center, 1);
        var bgSprite = bg;
        AnchorsUtils.unified(bgSprite, _parent.transform, offsets, anchors);
        // Adds a collider to the background so it receives input events, as
        // NGUITools.AddWidgetCollider does for widgets.
        NGUITools.AddWidgetCollider(bg.gameObject);
        
        var titleWinner = ScreenUtils.addLabelLocalized(bg.gameObject, "labelWinners", titleStyle,
			"name",(gSize == GSize.G480) ? UIWidget.Pivot.TopRight : UIWidget.Pivot.TopLeft, 2);
        if (gSize == GSize.G480) {
            titleWinner.transform.localPosition = new Vector3(-ScaleUtils.scaledPosition(46), bg.height / 2 - ScreenUtils.topLeft.y);
        } else {
            titleWinner.transform.localPosition = new Vector3(-bg.width / 2 + titleOffsetX, bg.height / 2 - ScreenUtils.topLeft.y);
        }

        var titleLoss = ScreenUtils.addLabelLocalized(bg.gameObject, "labelLoss", titleStyle,
			"loss", gSize == GSize.G480 ? UIWidget.Pivot.Top : UIWidget.Pivot.TopLeft, 2);
        // Both branches set the same position; only the pivot chosen above differs, Top on G480
        // and TopLeft otherwise.
        if (gSize == GSize.G480) {
            titleLoss.transform.localPosition = new Vector3(0, bg.height / 2 - ScreenUtils.topLeft.y);
        } else {
            titleLoss.transform.localPosition = new Vector3(0, bg.height / 2 - ScreenUtils.topLeft.y);
        }

        var titleExp = ScreenUtils.addLabelLocalized(bg.gameObject, "labelExp", titleStyle,
			"experience", gSize == GSize.G480 ? UIWidget.Pivot.TopLeft : UIWidget.Pivot.TopRight, 2);
        if (gSize == GSize.G480) {
            titleExp.transform.localPosition = new Vector3(ScaleUtils.scaledPosition(46), bg.height / 2 - ScreenUtils.topLeft.y);
        } else {
            titleExp.transform.localPosition = new Vector3(bg.width / 2 + captionOffsetX , bg.height / 2 - ScreenUtils.topLeft.y);
        }

        GameObject line = ScreenUtils.addSlicedSprite(bg.gameObject, "a1_delimiter", "a1_delimiter",
                bgSprite.width, delimiterY, UIWidget.Pivot.Top, 2).gameObject;
        // The delimiter hangs bgOffsetY pixels below the background's top, which is the space the
        // header row takes.
        ScreenUtils.addAnchorWithPixelOffset(line, bg.gameObject, new Vector2(0, bgOffsetY), UIAnchor.Side.Top);

        // The top offset bgOffsetY - delimiterY starts the rows below both the headers and the
        // delimiter; on G480 that is -(20 + 5) scaled units. The scrollbar goes on the outer side:
        // left for the left table, right for the right table.
        var scrollView = ScreenUtils.addScrollView(_parent, bg.transform, 
		    new Vector4(bgOffsetY - delimiterY, 0),1,	bgSprite.width, width,1,
            UIGrid.Arrangement.Horizontal, UIScrollView.Movement.Vertical,
            "a1_scroll", "a1_scroll-handler",
            UIProgressBar.FillDirection.TopToBottom, !_isRightPanel?UIAnchor.Side.Left:UIAnchor.Side.Right);

        createFightResultScrollview(_items, scrollView, gSize);

        return scrollView;
	}

    /// <summary>
    /// Adds one grid row per fighter and lays out the grid once at the end. Row width comes from
    /// the z component of the scroll panel's final clip region, which is its width. An empty list
    /// adds no rows.
    /// </summary>
    private void createFightResultScrollview(List<PacketFightResultItem> _items, ScrollView view, GSize gSize)
    {
        int width, spaceForRace, spaceForHitType;
        if (gSize == GSize.G480) {
            width = ScaleUtils.scaledPosition(32);
            spaceForRace = ScaleUtils.scaledPosition(7);
            spaceForHitType = -ScaleUtils.scaledPosition(40);
        } else {
            width = ScaleUtils.scaledPosition(32);
            spaceForRace = ScaleUtils.scaledPosition(37);
            spaceForHitType = -ScaleUtils.scaledPosition(40);
        }
        int lineW = (int) view.panel.finalClipRegion.z;

        for (int i=0; i < _items.Count; ++i)
		{
            var item = _items[i];

            GameObject grid = view.grid.gameObject;
            GameObject line = NGUITools.AddChild (grid);
            line.name = "a1_line";

            var sprite = ScreenUtils.addSlicedSprite (line, "item", "a1_clan-active", lineW, width, UIWidget.Pivot.Center, -1);

            // Начнём с имени.
            UILabel title = ScreenUtils.addLabel(sprite.gameObject, "name", textStyle, 
				item.name,(gSize == GSize.G480) ? UIWidget.Pivot.BottomLeft : UIWidget.Pivot.Left);
            if (gSize == GSize.G480) {
                // In integer math 2 * lineW / 2 equals lineW, so on G480 the name may span the
                // whole row minus spaceForRace, while other sizes get half the row. The height is
                // doubled to fit two lines.
                title.width = 2 * lineW / 2 - spaceForRace;
                title.maxLineCount = 2;
                title.height *= 2;
            } else {
                title.width = lineW / 2 - spaceForRace;
                title.maxLineCount = 2;
                title.height *= 2;
            }
            title.overflowMethod = UILabel.Overflow.ClampContent;
            title.transform.localPosition = new Vector3(-sprite.width / 2 + spaceForRace, 0);

            // Если нужно, добавим маркер фракции (расы).
            var raceMarker = FormatUtils.raceMarker(item.race);
            // The marker takes the name's old position; the name moves right by the marker's width
            // and shrinks by the same amount, so its right edge stays put.
            if (raceMarker != null) {
                var sRace = ScreenUtils.addSprite(sprite.gameObject, "race", raceMarker, UIWidget.Pivot.Left, 1);
                sRace.transform.localPosition = title.transform.localPosition;
                title.transform.localPosition += new Vector3(sRace.width, 0);
                title.width -= sRace.width;
            }

            // Количество ударов.
            UILabel hits = ScreenUtils.addLabel(sprite.gameObject, "hits", textStyle,
				item.profitHits.ToString(),gSize == GSize.G480 ? UIWidget.Pivot.Top : UIWidget.Pivot.Left);

            GameObject description;
            // A fighter who left gets an exit sprite instead of an experience label; either one
            // ends up as description and is placed at the same x.
            if (item.leaved) {
				description = ScreenUtils.addSprite(sprite.gameObject, "leaved", "a1_fight-result-out",gSize == GSize.G480 ? UIWidget.Pivot.Top : UIWidget.Pivot.Right).gameObject;
            } else {
				hits = ScreenUtils.addLabel(sprite.gameObject, "exp", textStyle,
					item.experience.ToString(),
					gSize == GSize.G480 ? UIWidget.Pivot.Top : UIWidget.Pivot.Right);
				description  = hits.gameObject;
            }
            // Places the experience value or exit sprite 40 scaled units inside the row's right
            // half (spaceForHitType is negative).
            description.transform.localPosition = new Vector3(lineW / 2 + spaceForHitType, 0);
            updateVoteButtons(sprite.gameObject, item, lineW);

            // Makes a drag on the row scroll the view instead of being taken by the row's widgets.
            view.addDragScrollView(line);
		}
        view.reposition();		
	}

    /// <summary>
    /// Adds like/dislike buttons at the two ends of a row, unless this is a selection fight or the
    /// vote still has its enum default. A click toggles the vote: clicking the side already chosen
    /// resets it to NONE, otherwise that side is chosen. The new vote is sent, both buttons are
    /// destroyed, and the method is called again to rebuild them from the new state. item is
    /// changed in place, so the list passed to setData keeps the updated vote.
    /// </summary>
    private void updateVoteButtons(GameObject line, PacketFightResultItem item, int lineW)
    {
        if (selectionFight) {
            return;
        }

        if (item.vote == default(PacketVote.Vote)) {
            return;
        }
        var goodButton = ScreenUtils.addImageButton2Sprite(line, "a1_like", "a1_like", "a1_like-selected", UIWidget.Pivot.Right);
        goodButton.gameObject.transform.localPosition = new Vector3(lineW/2, 0, 0);

        var badButton = ScreenUtils.addImageButton2Sprite(line, "a1_like", "a1_dislike", "a1_dislike-selected", UIWidget.Pivot.Left);
        badButton.gameObject.transform.localPosition = new Vector3(-lineW/2, 0, 0);

        // The like button always uses the like sprite family and the dislike button the dislike
        // family; only the vote decides which one is shown as selected.
        if (item.vote == PacketVote.Vote.NONE) {
            setLikeActive(goodButton, true, false);
            setLikeActive(badButton, false, false);
        } else if (item.vote == PacketVote.Vote.GOOD) {
            setLikeActive(goodButton, true, true);
            setLikeActive(badButton, false, false);
        } else if (item.vote == PacketVote.Vote.BAD) {
            setLikeActive(goodButton, true, false);
            setLikeActive(badButton, false, true);
        }

        goodButton.button.addClickEvent(delegate() {
            if (item.vote == PacketVote.Vote.GOOD) {
                item.vote = PacketVote.Vote.NONE;
            } else {
                item.vote = PacketVote.Vote.GOOD;
            }
            NetworkManagerAsync.instance.sendVote(item.userId, item.vote);
            NGUITools.Destroy(goodButton.gameObject);
            NGUITools.Destroy(badButton.gameObject);
            updateVoteButtons(line, item, lineW);
        });

        badButton.button.addClickEvent(delegate() {
            if (item.vote == PacketVote.Vote.BAD) {
                item.vote = PacketVote.Vote.NONE;
            } else {
                item.vote = PacketVote.Vote.BAD;
            }
            NetworkManagerAsync.instance.sendVote(item.userId, item.vote);
            NGUITools.Destroy(goodButton.gameObject);
            NGUITools.Destroy(badButton.gameObject);
            updateVoteButtons(line, item, lineW);
        });
    }

    /// <summary>
    /// The like flag picks the sprite family, and activate picks the selected or plain variant.
    /// </summary>
    private void setLikeActive(ImageButton2Control button, bool like, bool activate)
    {
        if (like) {
            button.sprite.spriteName = (!activate) ? "a1_like" : "a1_like-selected";
        } else {
            button.sprite.spriteName = (!activate) ? "a1_dislike" : "a1_dislike-selected";
        }
    }

    /// <summary>
    /// Builds the trophy panel: an anchored background with a "trophy" label above it, the money
    /// labels, the forward button, and a scroll view of dropped items. ySpace and ySummaryOffset
    /// are worked out from the button width. Example: with a background width of 800, a button
    /// width of 165 and a row width of 275, yOffset = 550, ySpace = (800 - 165 - 550) / 2 = 42 and
    /// ySummaryOffset = -(42 + 165) = -207.
    /// </summary>
    public void createFightResultDropScrollview(
        GameObject _parent,
		GSize gSize,
		FightResultControl ffc
		)
    {
        int width, height;
        Vector4 offset;
        if (gSize == GSize.G480) {
            width = ScaleUtils.scaledPosition(166);
            height = ScaleUtils.scaledPosition(37);
            offset = ScaleUtils.scaledVector(new Vector4(105, 15, 20, -15));
        } else {
            width = ScaleUtils.scaledPosition(275);
            height = ScaleUtils.scaledPosition(36);
            offset = ScaleUtils.scaledVector(new Vector4(148, 30, 30, -30));
        }

		UISprite bg = ScreenUtils.addSlicedSprite(_parent, "a1_bg", "a1_bg", 2, 2,
			UIWidget.Pivot.Center, 1);
		UISprite bgSprite = bg;
		AnchorsUtils.unified(bgSprite, _parent.transform, offset, new Vector4(0, 0, 0, 1));
		NGUITools.AddWidgetCollider(bg.gameObject);

        UILabel lbl = ScreenUtils.addLabelLocalized(_parent, "item", trophieStyle, "trophy", UIWidget.Pivot.Bottom);
        // The label is offset upward by its own height from the background's top, so it sits just
        // above the panel.
        AnchorsUtils.unified(lbl, bg.transform, new Vector4(lbl.localSize.y, 0), new Vector4(1, 0, 1, 1));

        createFightFinishMoney(bg.gameObject, gSize, money);

        int buttonWidth = createButton(bg.gameObject, gSize, bgSprite.width, bgSprite.height);
        int yOffset = width * 2;
        int ySpace = (bgSprite.width - buttonWidth - yOffset) / 2;
        int ySummaryOffset = -(ySpace + buttonWidth);

        // The view is kept in a field because the row builders below add rows to its grid and call
        // reposition on it.
        fightResultView = ScreenUtils.addScrollView(_parent, bg.transform, 
		    new Vector4(-ScreenUtils.topLeft.y, ySpace,0,ySummaryOffset),1,	width, height,2,
            UIGrid.Arrangement.Horizontal, UIScrollView.Movement.Vertical,
            "a1_scroll", "a1_scroll-handler",
            UIProgressBar.FillDirection.TopToBottom, UIAnchor.Side.Left);

        // dropItems has one slot per trophy id. Slots for ids the client cannot resolve stay null.
        if (trophieTypeIds == null) {
            ffc.dropItems = new UILabel[0];
        } else {
            ffc.dropItems = new UILabel[trophieTypeIds.Count];
        }

        createFightResultDropScrollview(ffc, gSize);
    }

    /// <summary>
    /// Adds the forward button to the parent's bottom-right corner and returns its width for the
    /// scroll layout. With a center pivot, x = width/2 - buttonWidth/2 puts the button's right edge
    /// on the parent's right edge, and y = -height/2 + buttonHeight/2 puts its bottom edge on the
    /// parent's bottom edge. The label depth (3) sits above the button sprite (2), and both sit
    /// above the background, which is created at depth 1.
    /// </summary>
    private int createButton(GameObject parent, GSize gSize, int width, int height)
    {
        int buttonWidth, buttonHeight;
        if (gSize == GSize.G480) {
            buttonWidth = ScaleUtils.scaledPosition(110);
            buttonHeight = ScaleUtils.scaledPosition(45);
        } else {
            buttonWidth = ScaleUtils.scaledPosition(165);
            buttonHeight = ScaleUtils.scaledPosition(65);
        }
        ImageButtonControl buttonOk = ScreenUtils.addImageSlicedButton(parent, "buttonRight",
            "a1_button-scale", "a1_button-scale-selected",
            buttonWidth, buttonHeight, buttonStyle, "forward", UIWidget.Pivot.Center, Vector3.zero);

        buttonOk.uisprite.depth = 2;
        buttonOk.label.depth = 3;
        buttonOk.gameObject.transform.localPosition = new Vector3( width/2 - buttonWidth/2, -height / 2 + buttonHeight / 2 );

        buttonOk.button.addClickEvent(delegate() {
            onBackPressed();
        });

        return buttonWidth;
	}

    /// <summary>
    /// Type id 0 leaves type null, which becomes a "not_enough_space" row. A nonzero id with no
    /// known type is skipped, so its dropItems slot stays null. When the list is null, nothing is
    /// added and reposition is not called.
    /// </summary>
    private void createFightResultDropScrollview(FightResultControl ffc, GSize gSize)
    {
        if (trophieTypeIds != null) {
            for (int i=0; i < trophieTypeIds.Count; ++i ) {
                int typeId = trophieTypeIds[i];
                PacketThingType type = null;
                if (typeId != 0) {
                    type = ThingTypeManager.Instance.getType(typeId);
                    // Если вещи нет в клиенте, не показываем её.
                    if (type == null) {
                        continue;
                    }
                }
                ffc.dropItems[i] = createItemFightResultDropScrollList(gSize, type);
            }
            fightResultView.reposition();
        }
    }

    /// <summary>
    /// Adds one trophy row to the drop grid and returns its label. Only rows with a known type are
    /// clickable; the delegate captures this call's type, so each row opens its own item in
    /// ScreenShopItem.
    /// </summary>
    private UILabel createItemFightResultDropScrollList(GSize gSize, PacketThingType type)
    {
        GameObject parent = fightResultView.grid.gameObject;

        int width, height;
        if (gSize == GSize.G480) {
            width = ScaleUtils.scaledPosition(160);
            height = ScaleUtils.scaledPosition(38);
        } else {
            width = ScaleUtils.scaledPosition(275);
            height = ScaleUtils.scaledPosition(36);
        }

        ImageButtonControl line;

        // A null type shows the "not_enough_space" text, and the row gets no click handler.
        if (type == null) {
            line = ScreenUtils.addImageSlicedButton(parent, "item",
            "a1_line", "a1_line-selected",
            width, height, textStyle, "not_enough_space", true, UIWidget.Pivot.Center, Vector3.zero);
        } else {
            line = ScreenUtils.addImageSlicedButton(parent, "item",
            "a1_line", "a1_line-selected",
            width, height, textStyle, type.name, false, UIWidget.Pivot.Center, Vector3.zero);
            line.button.addClickEvent(delegate() {
                ScreenShopItem.show((PacketThing)null, type, (Shop)null);
            });
        }
        // As with the fighter rows, dragging a trophy row scrolls the list.
        fightResultView.addDragScrollView(line.gameObject);
        return line.label;
    }
}
