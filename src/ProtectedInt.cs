/*
 * Wraps an int that is held, and serialized by Unity, only as its bitwise complement, so the
 * stored field never equals the number in use. Every read and write goes through the private Value
 * property, which flips the bits. Operators and implicit conversions let the type be used like an
 * int, and each arithmetic result is a new instance.
 */
using UnityEngine;
using System;

[System.Serializable]
public sealed class ProtectedInt
{
	[SerializeField]
	private int 	m_Value;

	private ProtectedInt()
	{
		Value = 0;
	}

	private ProtectedInt(int x)
	{
		Value = x;
	}

	/// <summary>
	/// E.g. 5 is stored as -6 and 0 as -1; applying ~ twice gives back the number.
	/// </summary>
	private int Value{
		get{
			return ~m_Value;
		}
		set{
			m_Value = ~value;
		}
	}

	public override string ToString()
	{
		return Value.ToString();
	}

	//------------------------------------------------------------------------
	// Operators and conversions


	public override bool Equals(object obj) 
	{
		// Null is not equal; throws if obj is of another type.
		return obj != null && Value == ((ProtectedInt)obj).Value;
	}


	/// <summary>
	/// The hash comes from the object reference, not from the value.
	/// </summary>
	public override int GetHashCode() {
		return base.GetHashCode();
	}

	public static ProtectedInt operator+(ProtectedInt x, ProtectedInt y)
	{
		return new ProtectedInt(x.Value + y.Value);
	}
	public static ProtectedInt operator-(ProtectedInt x, ProtectedInt y)
	{
		return new ProtectedInt(x.Value - y.Value);
	}
	public static ProtectedInt operator-(ProtectedInt x)
	{
		return new ProtectedInt(-x.Value);
	}

	public static ProtectedInt operator*(ProtectedInt x, ProtectedInt y)
	{
		return new ProtectedInt(x.Value * y.Value);
	}
	public static ProtectedInt operator/(ProtectedInt x, ProtectedInt y)
	{
		return new ProtectedInt(x.Value / y.Value);
	}
	
	/// <summary>
	/// ++ and -- build a new instance instead of changing x, so other references to the old
	/// instance keep its value.
	/// </summary>
	public static ProtectedInt operator++(ProtectedInt x)
	{
		return new ProtectedInt(x.Value + 1);
	}
	public static ProtectedInt operator--(ProtectedInt x)
	{
		return new ProtectedInt(x.Value - 1);
	}

	//Comparison
	public static bool operator<(ProtectedInt x, ProtectedInt y)
	{
		return x.Value < y.Value;
	}
	public static bool operator>(ProtectedInt x, ProtectedInt y)
	{
		return x.Value > y.Value;
	}
	public static bool operator<=(ProtectedInt x, ProtectedInt y)
	{
		return x.Value <= y.Value;
	}
	public static bool operator>=(ProtectedInt x, ProtectedInt y)
	{
		return x.Value >= y.Value;
	}
	public static bool operator==(ProtectedInt x, ProtectedInt y)
	{
		// Null equals only null.
		if (ReferenceEquals(x, null) || ReferenceEquals(y, null)) return ReferenceEquals(x, y);
		return x.Value == y.Value;
	}
	public static bool operator!=(ProtectedInt x, ProtectedInt y)
	{
		return !(x == y);
	}

	// specific cast operators

	public static implicit operator ProtectedInt(int x)
	{
		return new ProtectedInt(x);
	}
	
	/// <summary>
	/// Converting a null instance to int throws, since Value is read from it.
	/// </summary>
	public static implicit operator int(ProtectedInt x)
	{
		return x.Value;
	}
}
