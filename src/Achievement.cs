/// <summary>
///	An achievement: its name, the count that completes it and its place in the list.
/// </summary>
public class Achievement
{
	public string name;
	public float capCount;
	public int id;
}
