/// <summary>
/// Kind of a CustomCollider; the in-game Obstacle helper sets OBSTACLE.
/// </summary>
public enum ColliderType
{
	FLOOR,
	OBSTACLE,
}
