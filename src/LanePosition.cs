/// <summary>
/// The lanes of a road block, left to right.
/// </summary>
public enum LanePosition
{
	LEFT,
	CENTER,
	RIGHT,
}
