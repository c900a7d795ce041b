/*
 * The level being played, as GameNavigator.GetCurrentLevel gives it: the level's data and the data
 * of the night being played.
 */
public class CurrentLevel
{
	public XoobisLevel level_data;
	public Night Night;
}
