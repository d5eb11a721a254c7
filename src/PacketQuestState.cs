/// <summary>
/// Applies a quest state change to the stored quest, then updates the compass, the quest screens
/// and the location markers to match.
/// </summary>
public class PacketQuestState : Packet {
    public int questId;
    public Quest.State state;
    public long lastAccess;
    public string caption;
    public PacketQuestState() {
    }
    public override void doJob(PacketContext context) {
        Quest quest = UserState.Instance.getQuest(questId);
        // Captured before the state is overwritten, so REMOVED or KILL can tell whether the quest
        // was STARTED or ENDED.
        bool wasActive = quest.state == Quest.State.ENDED || quest.state == Quest.State.STARTED;
        quest.state = state;
        quest.accessTime = TimeConverter.fromJavaTimestamp(lastAccess);
        if (caption != null) {
            quest.setCaption(caption);
        }
        // JUST_NOW only queues the quest message box and skips the refreshes below.
        if (state == Quest.State.JUST_NOW) {
            PacketMsgBox msgBox = new PacketMsgBox();
            msgBox.id = ScreenMsgBox.QUEST_SCREEN;
            msgBox.quest = quest;
            ScreenMsgBox.Instance.addMsgBox(msgBox);
        } else {
            if (state == Quest.State.STARTED) {
                Quest currentQuest = Compass.Instance.CurrentQuest;
                // && binds tighter than ||, so the quest becomes current when there is no current
                // quest, or when its access time is not older and the current quest is not ENDED.
                if (currentQuest == null || quest.accessTime >= currentQuest.accessTime && currentQuest.state != Quest.State.ENDED) {
                    Compass.Instance.CurrentQuest = quest;
                }
            } else if (state == Quest.State.ENDED) {
                Compass.Instance.CurrentQuest = quest;
            } else if (state == Quest.State.REMOVED || state == Quest.State.KILL) {
                if (wasActive) {
                    ScreenQuestInfo.removeQuest(questId);
                }
            }
            ScreenManager.Instance.refreshIfCurrent(ScreenQuestSelect.Instance);
            ScreenLocation.tryUpdateCompassPointers(quest.locationId);
            ScreenLocation.tryUpdateQuestCounts(quest.locationId);
        }
    }
}
