using System;

/// <summary>
/// An int that is never kept in memory as itself: it is stored XORed with a key chosen per
/// instance, so scanning memory for the plain value does not find it.
/// </summary>
public struct GuardedInteger : IEquatable<GuardedInteger>
{
	readonly int key;
	readonly int guarded;

	public GuardedInteger(int value)
	{
		key = Random.Shared.Next();
		guarded = value ^ key;
	}

	public int Value
	{
		get { return guarded ^ key; }
	}

	public static implicit operator GuardedInteger(int value)
	{
		return new GuardedInteger(value);
	}

	public static implicit operator int(GuardedInteger value)
	{
		return value.Value;
	}

	public bool Equals(GuardedInteger other)
	{
		return Value == other.Value;
	}

	public override bool Equals(object obj)
	{
		return obj is GuardedInteger && Equals((GuardedInteger)obj);
	}

	public override int GetHashCode()
	{
		return Value.GetHashCode();
	}

	public override string ToString()
	{
		return Value.ToString();
	}
}
