/// <summary>
/// Describes an obstacle as a road object under the "Obstacle/" root, with power, a destructible
/// flag and a speed drop. Life is fixed at 1, and the table's whole percentage becomes a ratio, so
/// 25 gives 0.25. Its subfolder is the raw prefab path up to the last slash, or "Default" when
/// there is no slash or it sits at position 0.
/// </summary>
public class DataObstacle : DataRoadObject {
	public readonly GuardedInteger life;
    public readonly GuardedInteger power;
	public readonly bool isDestructable;
	public readonly float speedDropRatio;

    public override string subfolder {
        get {
            int lastIndex = _prefabPath.LastIndexOf('/');
            if (lastIndex <= 0) {
                return "Default";
            }
            return _prefabPath.Substring(0, lastIndex);
        }
    }

    public DataObstacle(int id, string prefabPath, string name, int score, int power, bool isDestructable, int speedDropPercentage)
        : base(id, prefabPath, name, score)
    {
		this.life = 1;
        this.power = power;
        this.isDestructable = isDestructable;
        this.speedDropRatio = speedDropPercentage / 100f;
	}

    protected override string RootPath()
    {
        return "Obstacle/";
    }
}
