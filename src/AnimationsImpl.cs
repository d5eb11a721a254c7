/*
 * Plays a combatant's fight animations and sounds through the Transformation component on the same
 * object. Each action method plays a named clip, stores that clip's length in trm.AniLength and
 * usually starts a sound. Looping poses (idle, idle_shop, stun) are remembered in lastIdleAniName.
 * One-shot actions go through play(), which then queues that remembered pose again. Awake fetches
 * trm before Start, and Start uses trm to find the audio source and clip set for the combatant's
 * side.
 */
using UnityEngine;

public class AnimationsImpl : MonoBehaviour
{
	protected Transformation trm;
	
	/// <summary>
	/// Pose to fall back to after a one-shot action. It is set by playIdle or the LastIdleAniName
	/// setter, and it must be set before play() or playLastIdle run, since both read it and
	/// playLastIdle calls Equals on it.
	/// </summary>
	protected string lastIdleAniName;
	
	public AudioSource audioSrc;
	
	/// <summary>
	/// Clip set read from the parent of the audio source in Start; playSound looks clips up in it
	/// by name.
	/// </summary>
	private AudioClips clips;
	
	/// <summary>
	/// Offset added to Main's world position in blood(); with Main at (2,0,0) and the default,
	/// blood shows at (2,1,0).
	/// </summary>
	public Vector3 bloodPosition = new Vector3(0,1,0);
	
	protected void idle()
	{
		trm.AniLength = playIdle(Transformation.Actions.idle.ToString());
	}
	
	protected void idle_shop()
	{
		trm.AniLength = playIdle(Transformation.Actions.idle_shop.ToString());
	}
	
	protected void stun()
	{
		trm.AniLength = playIdle(Transformation.Actions.stun.ToString());
		trm.showStun();
		soundStun();
	}
	
	protected void attack_bottom()
	{
		trm.AniLength = play(Transformation.Actions.attack_bottom.ToString());
		playSound("hit", 0.1f);
	}
	
	protected void attack_center()
	{
		trm.AniLength = play(Transformation.Actions.attack_center.ToString());
		playSound("hit", 0.1f);
	}
	
	protected void attack_top()
	{
		trm.AniLength = play(Transformation.Actions.attack_top.ToString());
		playSound("hit", 0.1f);
	}
	
	protected void dodge()
	{
		trm.AniLength = play(Transformation.Actions.dodge.ToString());
		playSound("dodge");
	}
	
	/// <summary>
	/// Virtual, so a subclass may replace the hit reaction; the base plays the reaction clip and
	/// then shows blood.
	/// </summary>
	protected virtual void reaction()
	{
		trm.AniLength = play(Transformation.Actions.reaction.ToString());
		blood();
	}
	
	protected void blood()
	{
		Blood.show(trm.Main.transform.position + this.bloodPosition);
	}
	
	protected void defeat()
	{
		string ani = Transformation.Actions.defeat.ToString();
		// Defeat plays directly rather than through play(), so no idle is queued after the fall
		// and lastIdleAniName stays unchanged.
		trm.AniLength = trm.getAnimationLength(0, ani);
		trm.delAll();
		trm.playAnimation(0, ani, null, QueueMode.PlayNow);
		playSound(trm.isOnTheLeft? "character_fall" : "enemy_fall", 0.1f);
	}
	
	protected float playIdle(string aniName)
	{
		float length = trm.getAnimationLength(0, aniName);
		trm.delAll();
		trm.playAnimation(0, aniName, null, QueueMode.PlayNow); 
		this.lastIdleAniName = aniName;
		return length;
	}
	
	protected float play(string aniName)
	{
		float length = trm.getAnimationLength(0, aniName);
		trm.delAll();
		trm.playAnimation1(0, aniName, null); 
		// The idle is queued after the one-shot, but the returned length is that of the one-shot
		// clip.
		playLastIdle();
		return length;
	}
	
	protected float playLastIdle()
	{
		float length = trm.getAnimationLength(0, lastIdleAniName);
		trm.delAll();
		trm.playAnimation(0, lastIdleAniName, Vector3.zero, QueueMode.CompleteOthers); 
		// Returning to a stun pose repeats the stun marker and stun sound, as stun() does.
		if(lastIdleAniName.Equals(Transformation.Actions.stun.ToString())) {
			trm.showStun();
			soundStun();
		}
		return length;
	}
	
	public string LastIdleAniName {
		get {
			return this.lastIdleAniName;
		}
		set {
			lastIdleAniName = value;
		}
	}
	
	protected void playSound(string clipName, float delay = 0)
	{
		// With sounds disabled nothing happens, not even stopping a clip that is already playing.
		if(!Audio.isSoundsEnabled()) return;
		if(this.audioSrc != null) {
			// Stopping first means each combatant's source plays one clip at a time, so a new hit
			// cuts off the previous sound.
			if(this.audioSrc.isPlaying) {
				this.audioSrc.Stop();
			}
			AudioClip clip = clips.findClip(clipName);
			// An unknown name logs an error and leaves the source stopped with its old clip.
			if(clip == null) {
				Debug.LogError("Can't find clip: "+clipName);
				return;
			}
			this.audioSrc.clip = clip;
			// Hits and falls pass 0.1, so they start 0.1 seconds late through PlayDelayed; zero or
			// less plays at once.
			if(delay > 0)
				audioSrc.PlayDelayed(delay);
			else audioSrc.Play();
		}
	}
	
	protected void soundStun()
	{
		playSound(trm.isOnTheLeft ? "character_stun" : "enemy_stun");
	}
	
	/// <summary>
	/// Runs after Awake, so trm is already set. A source assigned in the inspector takes its clips
	/// from its parent, as the FightAudio sources do.
	/// </summary>
	protected virtual void Start()
	{
		// With no source set in the inspector, one is looked up by side. If the object is not
		// found, audioSrc stays null and playSound does nothing.
		if(audioSrc == null) {
			string audioSourceName = trm.isOnTheLeft ? "FightAudio/Left" : "FightAudio/Right";
			GameObject audioO = GameObject.Find(audioSourceName);
			if(audioO != null) {
				this.audioSrc = audioO.GetComponent<AudioSource>();
				this.clips = audioO.transform.parent.GetComponent<AudioClips>();
			}
		} else if(audioSrc.transform.parent != null) {
			this.clips = audioSrc.transform.parent.GetComponent<AudioClips>();
		}
	}
	
	protected void Awake()
	{
		// Awake runs before Start, so trm is ready for Start and for any action call made after
		// it.
		trm = GetComponent<Transformation>();
	}
	
}
