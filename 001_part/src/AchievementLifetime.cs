// How long an Achievement lasts: a Timed mission expires.
public enum AchievementLifetime
{
	Permanent,
	Timed
}
