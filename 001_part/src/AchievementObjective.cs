using System;

// One objective of an Achievement. A failable one counts down: it fails when progress reaches the target.
[Serializable]
public class AchievementObjective
{
	// "^c" stands for the count, "^t" and "&t" for the target.
	public string name;
	public bool failable;

	public virtual bool IsCompleted(int progress, int target)
	{
		return progress >= target;
	}

	public virtual bool IsFailed(int progress, int target)
	{
		return failable && progress >= target;
	}

	public virtual bool CanFail()
	{
		return failable;
	}

	public virtual string GetName()
	{
		return name;
	}
}
