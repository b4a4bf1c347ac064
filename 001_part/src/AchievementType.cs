// What an Achievement is: an achievement or a mission.
public enum AchievementType
{
	Achievement,
	Mission
}
