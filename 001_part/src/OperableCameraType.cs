// The camera of a vehicle seat: any other than Standard is a modified view (fixed reticle, rocket reticle).
public enum OperableCameraType
{
	Standard
}
