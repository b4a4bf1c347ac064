// What an Achievement is: an achievement, a mission or a badge.
public enum AchievementType
{
	Achievement,
	Mission,
	Badge
}
