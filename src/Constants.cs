/// <summary>
/// Collects shared names and one number: two key names for the times boosts were last activated, a
/// game-over event name, several parameter labels, and PPU, which is static but not const and so
/// can be reassigned at runtime.
/// </summary>
public static class Constants {
	public const string LAST_TIME_OF_TRAJECTORY_BOOST_ACTIVATION_KEY = "LAST_TIME_OF_TRAJECTORY_BOOST_ACTIVATION_KEY";
	public const string LAST_TIME_OF_HEAD_START_BOOST_ACTIVATION_KEY = "LAST_TIME_OF_HEAD_START_BOOST_ACTIVATION_KEY";
	public const string GAME_OVER_EVENT = "Game Over";
	public static float PPU = 100;
	public const string SCORE_PARAM = "Score";
	public const string NUM_CARROTS_PARAM = "Carrots Collected";
	public const string HIGH_SCORE_PARAM = "High Score";
	public const string START_TIME_OF_ROUND_PARAM = "Start Time of Round";
	public const string LENGTH_OF_ROUND_PARAM = "Length of Round";
	public const string WAS_HEAD_START_USED_PARAM = "Was Head-Start Used?";
	public const string LENGTH_OF_TRAJECTORY_BOOST = "Length of Trajectory Boost";
}
