// Switches optional features on and off, and names which game this client is.
public class FeatureManager
{
	// Which game this client is: 0 or 1 picks the payment keys and the backend path.
	public static int appID;
	public static bool achievements = true;
}
