/*
 * Holds a fixed table of delays in seconds, one per attack action for each numeric id from 0 to
 * 22, and answers lookups by id and action. The constructor fills the table through append, which
 * turns the pair into a string key. The int overload of append first converts a frame count to
 * seconds at 24 frames per second. getDelay builds the same key and returns 0 for any pair that
 * was never added. One shared instance is exposed as I, so the table is built once by its static
 * initializer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FrameSync
{
	/// <summary>
	/// Maps keys of the form id#action to seconds. Every write goes through append, so a given id
	/// and action can be stored only once.
	/// </summary>
	private IDictionary<string, float> delays = new Dictionary<string, float>();

	public FrameSync()
	{
		// The same local id is reassigned for each block, and every append in a block stores under
		// its current value.
		int id = 0;
		append(id, Transformation.Actions.attack_bottom, 0.271f);
		append(id, Transformation.Actions.attack_center, 0.55f);
		append(id, Transformation.Actions.attack_top, 0.47f);
		// Integer literals pick the int overload, so these are frame counts, not seconds: 12
		// frames at 24 per second becomes 0.5, and 21 frames becomes 0.875.
		append(id, Transformation.Actions.attack_super_1, 12);
		append(id, Transformation.Actions.attack_super_2, 21);
		append(id, Transformation.Actions.attack_super_3, 12);
		append(id, Transformation.Actions.attack_super_4, 21);
		append(id, Transformation.Actions.attack_super_5, 12);

		id = 1;
		// Id 1 uses 0.53 seconds for every super attack, unlike id 0, whose supers are frame
		// counts.
		append(id, Transformation.Actions.attack_bottom, 0.5f);
		append(id, Transformation.Actions.attack_center, 0.88f);
		append(id, Transformation.Actions.attack_top, 0.57f);
		append(id, Transformation.Actions.attack_super_1, 0.53f);
		append(id, Transformation.Actions.attack_super_2, 0.53f);
		append(id, Transformation.Actions.attack_super_3, 0.53f);
		append(id, Transformation.Actions.attack_super_4, 0.53f);
		append(id, Transformation.Actions.attack_super_5, 0.53f);

		// Ids 2 and 3 repeat the values of ids 0 and 1 exactly, so changing one pair does not
		// change the other.
		id = 2;
		append(id, Transformation.Actions.attack_bottom, 0.271f);
		append(id, Transformation.Actions.attack_center, 0.55f);
		append(id, Transformation.Actions.attack_top, 0.47f);
		append(id, Transformation.Actions.attack_super_1, 12);
		append(id, Transformation.Actions.attack_super_2, 21);
		append(id, Transformation.Actions.attack_super_3, 12);
		append(id, Transformation.Actions.attack_super_4, 21);
		append(id, Transformation.Actions.attack_super_5, 12);

		id = 3;
		append(id, Transformation.Actions.attack_bottom, 0.5f);
		append(id, Transformation.Actions.attack_center, 0.88f);
		append(id, Transformation.Actions.attack_top, 0.57f);
		append(id, Transformation.Actions.attack_super_1, 0.53f);
		append(id, Transformation.Actions.attack_super_2, 0.53f);
		append(id, Transformation.Actions.attack_super_3, 0.53f);
		append(id, Transformation.Actions.attack_super_4, 0.53f);
		append(id, Transformation.Actions.attack_super_5, 0.53f);

		id = 4;
		// Order within a block does not matter because the dictionary is keyed by id and action;
		// here attack_bottom alone gets the longer 1.85 seconds.
		append(id, Transformation.Actions.attack_top, 0.85f);
		append(id, Transformation.Actions.attack_center, 0.85f);
		append(id, Transformation.Actions.attack_bottom, 1.85f);
		append(id, Transformation.Actions.attack_super_1, 0.85f);
		append(id, Transformation.Actions.attack_super_2, 0.85f);
		append(id, Transformation.Actions.attack_super_3, 0.85f);
		append(id, Transformation.Actions.attack_super_4, 0.85f);
		append(id, Transformation.Actions.attack_super_5, 0.85f);

		id = 5;
		append(id, Transformation.Actions.attack_bottom, 0.27f);
		append(id, Transformation.Actions.attack_center, 0.27f);
		append(id, Transformation.Actions.attack_top, 0.27f);
		append(id, Transformation.Actions.attack_super_1, 0.27f);
		append(id, Transformation.Actions.attack_super_2, 0.27f);
		append(id, Transformation.Actions.attack_super_3, 0.27f);
		append(id, Transformation.Actions.attack_super_4, 0.27f);
		append(id, Transformation.Actions.attack_super_5, 0.27f);

		id = 6;
		append(id, Transformation.Actions.attack_bottom, 0.47f);
		append(id, Transformation.Actions.attack_center, 0.47f);
		append(id, Transformation.Actions.attack_top, 0.47f);
		append(id, Transformation.Actions.attack_super_1, 0.47f);
		append(id, Transformation.Actions.attack_super_2, 0.47f);
		append(id, Transformation.Actions.attack_super_3, 0.47f);
		append(id, Transformation.Actions.attack_super_4, 0.47f);
		append(id, Transformation.Actions.attack_super_5, 0.47f);

		id = 7;
		append(id, Transformation.Actions.attack_bottom, 0.2f);
		append(id, Transformation.Actions.attack_center, 0.2f);
		append(id, Transformation.Actions.attack_top, 0.2f);
		append(id, Transformation.Actions.attack_super_1, 0.2f);
		append(id, Transformation.Actions.attack_super_2, 0.2f);
		append(id, Transformation.Actions.attack_super_3, 0.2f);
		append(id, Transformation.Actions.attack_super_4, 0.2f);
		append(id, Transformation.Actions.attack_super_5, 0.2f);

		id = 8;
		append(id, Transformation.Actions.attack_bottom, 1.1f);
		append(id, Transformation.Actions.attack_center, 1.1f);
		append(id, Transformation.Actions.attack_top, 1.1f);
		append(id, Transformation.Actions.attack_super_1, 1.1f);
		append(id, Transformation.Actions.attack_super_2, 1.1f);
		append(id, Transformation.Actions.attack_super_3, 1.1f);
		append(id, Transformation.Actions.attack_super_4, 1.1f);
		append(id, Transformation.Actions.attack_super_5, 1.1f);

		id = 9;
		append(id, Transformation.Actions.attack_bottom, 0.65f);
		append(id, Transformation.Actions.attack_center, 0.62f);
		append(id, Transformation.Actions.attack_top, 0.62f);
		append(id, Transformation.Actions.attack_super_1, 0.62f);
		append(id, Transformation.Actions.attack_super_2, 0.62f);
		append(id, Transformation.Actions.attack_super_3, 0.62f);
		append(id, Transformation.Actions.attack_super_4, 0.62f);
		append(id, Transformation.Actions.attack_super_5, 0.62f);

		id = 10;
		// Id 10 lists only five actions, so getDelay returns 0 for its attack_super_3,
		// attack_super_4 and attack_super_5.
		append(id, Transformation.Actions.attack_bottom, 1.5f);
		append(id, Transformation.Actions.attack_center, 1.5f);
		append(id, Transformation.Actions.attack_top, 1.5f);
		append(id, Transformation.Actions.attack_super_1, 1.5f);
		append(id, Transformation.Actions.attack_super_2, 1.5f);

		id = 11;
		// Id 11 holds the smallest value in the table, 0.12 seconds for attack_bottom.
		append(id, Transformation.Actions.attack_bottom, 0.12f);
		append(id, Transformation.Actions.attack_center, 0.17f);
		append(id, Transformation.Actions.attack_top, 0.17f);
		append(id, Transformation.Actions.attack_super_1, 0.17f);
		append(id, Transformation.Actions.attack_super_2, 0.17f);
		append(id, Transformation.Actions.attack_super_3, 0.17f);
		append(id, Transformation.Actions.attack_super_4, 0.17f);
		append(id, Transformation.Actions.attack_super_5, 0.17f);

		id = 12;
		append(id, Transformation.Actions.attack_bottom, 0.47f);
		append(id, Transformation.Actions.attack_center, 0.88f);
		append(id, Transformation.Actions.attack_top, 0.88f);
		append(id, Transformation.Actions.attack_super_1, 0.88f);
		append(id, Transformation.Actions.attack_super_2, 0.88f);
		append(id, Transformation.Actions.attack_super_3, 0.88f);
		append(id, Transformation.Actions.attack_super_4, 0.88f);
		append(id, Transformation.Actions.attack_super_5, 0.88f);

		id = 13;
		append(id, Transformation.Actions.attack_bottom, 0.65f);
		append(id, Transformation.Actions.attack_center, 0.493f);
		append(id, Transformation.Actions.attack_top, 0.493f);
		append(id, Transformation.Actions.attack_super_1, 0.493f);
		append(id, Transformation.Actions.attack_super_2, 0.493f);
		append(id, Transformation.Actions.attack_super_3, 0.493f);
		append(id, Transformation.Actions.attack_super_4, 0.493f);
		append(id, Transformation.Actions.attack_super_5, 0.493f);

		id = 14;
		append(id, Transformation.Actions.attack_bottom, 0.35f);
		append(id, Transformation.Actions.attack_center, 0.35f);
		append(id, Transformation.Actions.attack_top, 0.35f);
		append(id, Transformation.Actions.attack_super_1, 0.35f);
		append(id, Transformation.Actions.attack_super_2, 0.35f);
		append(id, Transformation.Actions.attack_super_3, 0.35f);
		append(id, Transformation.Actions.attack_super_4, 0.35f);
		append(id, Transformation.Actions.attack_super_5, 0.35f);

		id = 15;
		append(id, Transformation.Actions.attack_bottom, 1.5f);
		append(id, Transformation.Actions.attack_center, 1.5f);
		append(id, Transformation.Actions.attack_top, 1.5f);
		append(id, Transformation.Actions.attack_super_1, 1.5f);
		append(id, Transformation.Actions.attack_super_2, 1.5f);
		append(id, Transformation.Actions.attack_super_3, 1.5f);
		append(id, Transformation.Actions.attack_super_4, 1.5f);
		append(id, Transformation.Actions.attack_super_5, 1.5f);

		id = 16;
		append(id, Transformation.Actions.attack_bottom, 0.5f);
		append(id, Transformation.Actions.attack_center, 0.25f);
		append(id, Transformation.Actions.attack_top, 0.25f);
		append(id, Transformation.Actions.attack_super_1, 0.25f);
		append(id, Transformation.Actions.attack_super_2, 0.25f);
		append(id, Transformation.Actions.attack_super_3, 0.25f);
		append(id, Transformation.Actions.attack_super_4, 0.25f);
		append(id, Transformation.Actions.attack_super_5, 0.25f);

		id = 17;
		append(id, Transformation.Actions.attack_bottom, 1f);
		append(id, Transformation.Actions.attack_center, 1f);
		append(id, Transformation.Actions.attack_top, 1f);
		append(id, Transformation.Actions.attack_super_1, 1f);
		append(id, Transformation.Actions.attack_super_2, 1f);
		append(id, Transformation.Actions.attack_super_3, 1f);
		append(id, Transformation.Actions.attack_super_4, 1f);
		append(id, Transformation.Actions.attack_super_5, 1f);

		id = 18;
		append(id, Transformation.Actions.attack_bottom, 0.6f);
		append(id, Transformation.Actions.attack_center, 0.65f);
		append(id, Transformation.Actions.attack_top, 0.65f);
		append(id, Transformation.Actions.attack_super_1, 0.65f);
		append(id, Transformation.Actions.attack_super_2, 0.65f);
		append(id, Transformation.Actions.attack_super_3, 0.65f);
		append(id, Transformation.Actions.attack_super_4, 0.65f);
		append(id, Transformation.Actions.attack_super_5, 0.65f);

		id = 19;
		append(id, Transformation.Actions.attack_bottom, 0.6f);
		append(id, Transformation.Actions.attack_center, 0.6f);
		append(id, Transformation.Actions.attack_top, 0.6f);
		append(id, Transformation.Actions.attack_super_1, 0.6f);
		append(id, Transformation.Actions.attack_super_2, 0.6f);
		append(id, Transformation.Actions.attack_super_3, 0.6f);
		append(id, Transformation.Actions.attack_super_4, 0.6f);
		append(id, Transformation.Actions.attack_super_5, 0.6f);

		id = 20;
		append(id, Transformation.Actions.attack_bottom, 0.8f);
		append(id, Transformation.Actions.attack_center, 0.7f);
		append(id, Transformation.Actions.attack_top, 0.7f);
		append(id, Transformation.Actions.attack_super_1, 0.7f);
		append(id, Transformation.Actions.attack_super_2, 0.7f);
		append(id, Transformation.Actions.attack_super_3, 0.7f);
		append(id, Transformation.Actions.attack_super_4, 0.7f);
		append(id, Transformation.Actions.attack_super_5, 0.7f);

		id = 21;
		append(id, Transformation.Actions.attack_bottom, 0.5f);
		append(id, Transformation.Actions.attack_center, 0.5f);
		append(id, Transformation.Actions.attack_top, 0.5f);
		append(id, Transformation.Actions.attack_super_1, 0.5f);
		append(id, Transformation.Actions.attack_super_2, 0.5f);
		append(id, Transformation.Actions.attack_super_3, 0.5f);
		append(id, Transformation.Actions.attack_super_4, 0.5f);
		append(id, Transformation.Actions.attack_super_5, 0.5f);

		id = 22;
		append(id, Transformation.Actions.attack_bottom, 0.19f);
		append(id, Transformation.Actions.attack_center, 1f);
		append(id, Transformation.Actions.attack_top, 1.65f);
		// Id 22 sets attack_super_1 to 1.02 seconds, while the other supers share 1.
		append(id, Transformation.Actions.attack_super_1, 1.02f);
		append(id, Transformation.Actions.attack_super_2, 1f);
		append(id, Transformation.Actions.attack_super_3, 1f);
		append(id, Transformation.Actions.attack_super_4, 1f);
		append(id, Transformation.Actions.attack_super_5, 1f);
	}
	
	/// <summary>
	/// Shared instance created by the static field initializer. It holds the table built by the
	/// constructor above, and a later append for any pair already present would throw.
	/// </summary>
	public static readonly FrameSync I = new FrameSync();

	/// <summary>
	/// Stores sec under the key for id and act. Dictionary.Add throws an ArgumentException if that
	/// pair was already added, so each pair can be set once and there is no overwrite path.
	/// </summary>
	public void append(int id, Transformation.Actions act, float sec)
	{
		delays.Add(createKey(id, act), sec);
	}

	/// <summary>
	/// Converts a frame number to seconds at a fixed 24 frames per second and stores it through the
	/// float overload. Both overloads therefore share one key format and the same duplicate rule.
	/// </summary>
	public void append(int id, Transformation.Actions act, int frame)
	{
		append(id, act, frameToSeconds(frame, 24f));
	}

	/// <summary>
	/// Looks up the delay for id and act. Any id outside the table, or an action with no row such
	/// as idle or id 10's later supers, yields 0 instead of an exception.
	/// </summary>
	public float getDelay(int id, Transformation.Actions act)
	{
		float val;
		// TryGetValue leaves val at its default on a miss; the explicit 0f states the fallback.
		if (!delays.TryGetValue(createKey(id, act), out val))
			val = 0f;

		return val;
	}

	/// <summary>
	/// Joins the id, a '#' character and the action's enum name, so id 4 with attack_top gives the
	/// key 4#attack_top.
	/// </summary>
	private static string createKey(int id, Transformation.Actions act)
	{
		// Concatenation calls ToString on the enum, so the key depends on the member name. Writes
		// and reads both build keys here, so they always match.
		return id.ToString() + '#' + act;
	}

	/// <summary>
	/// Plain division with no rounding: frame 12 at 24 frames per second returns 0.5. A frameRate
	/// of 0 gives infinity or NaN rather than an exception, since this is float division.
	/// </summary>
	public float frameToSeconds(int frameNum, float frameRate)
	{
		return (float)frameNum / frameRate;
	}
}
