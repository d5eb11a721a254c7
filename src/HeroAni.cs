/// <summary>
/// Subclass of HeroImpl that adds no members of its own.
/// </summary>
public class HeroAni : HeroImpl { }
