/// <summary>
/// Keeps the unread message counts in sync. On handling it logs the all, friend and news counts.
/// Only when at least one of them differs from UserState does it store them, refresh the mail and
/// location screens and the chat screen if current, and play the social sound.
/// </summary>
public class PacketMailNewCount : Packet {
    public int all;
    public int friend;
    public int news;
    public PacketMailNewCount() {
    }
    public override void doJob(PacketContext context) {
        UnityEngine.Debug.Log("PacketMailNewCount: " + this.all + "/" + this.friend + "/" + this.news);
        UserState user = UserState.Instance;
        // If the stored counts already equal the packet's, for example 3/1/0 against 3/1/0,
        // nothing is refreshed and no sound plays.
        if (user.AllMessageCount != this.all || user.FriendsMessageCount != this.friend || user.NewsMessageCount != this.news) {
            user.setMessageCounts(this.all, this.friend, this.news);
            ScreenManager screens = ScreenManager.Instance;
            screens.refreshIfCurrent(ScreenMail.Instance);
            screens.refreshIfCurrent(ScreenLocation.Instance);
            if (screens.getCurrentScreen() == ScreenChat.Instance) {
                ScreenChat.Instance.refresh(screens);
            }
			ScreenUtils.addSound(screens._panel.gameObject, "social_sound", true);
        }
    }
}
