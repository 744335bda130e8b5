/// <summary>
/// Scene build indices that the code loads.
/// </summary>
public enum Levels
{
	Loading = 0,
	MainMenu = 1,
	Game = 2
}
