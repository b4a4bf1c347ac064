/// <summary>
/// Sorts SpawnPoint objects by highest priority first; any pair that is not two SpawnPoints
/// compares as equal.
/// </summary>
[System.Serializable]
public class SpawnPointSorter : System.Collections.IComparer
{
	public SpawnPointSorter()
	{
	}
	
	public virtual  int Compare(System.Object a, System.Object b)
	{
		if (a is SpawnPoint && b is SpawnPoint) {
			SpawnPoint p1 = (SpawnPoint)a;
			SpawnPoint p2 = (SpawnPoint)b;
			return p2.priority.CompareTo(p1.priority);
		}
		return 0;
	}

}
