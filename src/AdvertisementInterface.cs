using System;

/// <summary>
/// One ad placement: whether an ad can be shown now, and showing it with its result.
/// </summary>
public interface AdvertisementInterface
{
	bool IsReady();
	void Show(Action<AdResult> resultCallback);
}

/// <summary>
/// Ad placements; values are AdvertisementManager's slot indexes (0 to 2).
/// </summary>
public enum AdType
{
	REVIVE = 0,
	LOBBY = 1,
	RESULT = 2,
}

public enum AdResult
{
	FINISHED,
	SKIPPED,
	FAILED,
}
