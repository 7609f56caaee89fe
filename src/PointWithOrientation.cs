using UnityEngine;

/// <summary>
/// A position with a facing, such as the player's last followed pose or the start of a lane.
/// </summary>
public class PointWithOrientation
{
	private Vector3 position;
	private Quaternion orientation;

	public PointWithOrientation(Vector3 position, Quaternion orientation)
	{
		this.position = position;
		this.orientation = orientation;
	}

	public Vector3 GetPosition()
	{
		return position;
	}

	public void SetPosition(Vector3 position)
	{
		this.position = position;
	}

	public Quaternion GetOrientation()
	{
		return orientation;
	}

	public void SetOrientation(Quaternion orientation)
	{
		this.orientation = orientation;
	}
}
