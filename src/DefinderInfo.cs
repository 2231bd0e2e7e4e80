/// <summary>
/// Holds an id string paired with a float blood rate.
/// </summary>
public class DefinderInfo
{
	public string id;
	public float bloodRate;
}
