/// <summary>
/// Kind of step queued for a fighter in FightHeroManager.
/// </summary>
public enum AnimationDataType {
	ANIMATION,
	EFFECTS,
	FINISH,
	HIDE,
	SHOW,
	STATE
}
