using System;

/// <summary>
/// An int that is never kept in memory as itself: it is stored XORed with a key chosen per
/// instance, so scanning memory for the plain value does not find it.
/// </summary>
public struct GuardedInteger
{
	readonly int key;
	readonly int guarded;

	public GuardedInteger(int value)
	{
		key = Random.Shared.Next();
		guarded = value ^ key;
	}

	public static implicit operator GuardedInteger(int value)
	{
		return new GuardedInteger(value);
	}

	public static implicit operator int(GuardedInteger value)
	{
		return value.guarded ^ value.key;
	}
}
