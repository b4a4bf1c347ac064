// The team holding an objective; (int)team - 1 indexes the team colours.
public enum ControllingTeam
{
	None,
	Team1,
	Team2
}
