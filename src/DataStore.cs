// One level's progress record.
public class DataStore
{
	public bool isLevelCompleted;
	public int star;

	/// <summary>
	/// Copies the completion flag and star count into the public fields.
	/// </summary>
	public DataStore (int level, bool isLocked, bool isLevelCompleted, int star)
	{
		this.isLevelCompleted = isLevelCompleted;
		this.star = star;
	}
}
