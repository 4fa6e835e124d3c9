/*
 * Reversible numeric offsets. Each Sam method adds a fixed amount for its type and the matching
 * Hong method subtracts the same amount, so Hong(Sam(x)) gives back x. UserInfo keeps its counters
 * in the shifted form and converts them on every property access.
 */
using UnityEngine;

public static class SamAndHong 
{
	#region Sam
	//byte
	private static byte samByte = 7;
	/// <summary>
	/// The sum is an int and the cast wraps it: 250 + 7 = 257 becomes 1, and HongByte(1) computes 1
	/// - 7 = -6, which casts back to 250.
	/// </summary>
	public static byte SamByte(byte value_)
	{
		return (byte)(value_ + samByte);
	}
	
	//int 16
	private static short samInt16 = 77;
	public static short SamInt16(short value_)
	{
		return (short)(value_ + samInt16);
	}
	//Uint16
	private static ushort samUInt16 = 77;
	public static ushort SamUInt16(ushort value_)
	{
		return (ushort)(value_ + samUInt16);
	}
	
	//int 32
	private static int samInt32 = 777;
	public static int SamInt32(int value_)
	{
		return value_ + samInt32;
	}
	//uint 32
	private static uint samUInt32 = 777;
	/// <summary>
	/// Unsigned sums wrap modulo 2^32 or 2^64 in the default unchecked context, and the matching
	/// subtraction wraps back.
	/// </summary>
	public static uint SamUInt32(uint value_)
	{
		return value_ + samUInt32;
	}
	//int64
	private static long samInt64 = 7777;
	public static long SamInt64(long value_)
	{
		return value_ + samInt64;
	}
	//UInt64
	private static ulong samUInt64 = 7777;
	public static ulong SamUInt64(ulong value_)
	{
		return value_ + samUInt64;
	}


	//float
	private static float samfloat = 75.0f;
	/// <summary>
	/// Float sums are rounded, so small fractions may not come back exactly; near 75 one float step
	/// is about 7.6e-6.
	/// </summary>
	public static float SamSingle(float value_)
	{
		return value_ + samfloat;
	}
	
	//Double
	private static double samdouble = 75.0;
	public static double SamDouble(double value_)
	{
		return value_ + samdouble;
	}

	#endregion
	
	#region Hong
	//byte
	public static byte HongByte(byte value_)
	{
		return (byte)(value_ - samByte);
	}
	
	//int 16
	public static short HongInt16(short value_)
	{
		return (short)(value_ - samInt16);
	}
	//Uint16
	public static ushort HongUInt16(ushort value_)
	{
		return (ushort)(value_ - samUInt16);
	}
	
	//int 32
	public static int HongInt32(int value_)
	{
		return value_ - samInt32;
	}
	//uint 32
	public static uint HongUInt32(uint value_)
	{
		return value_ - samUInt32;
	}
	//int64
	public static long HongInt64(long value_)
	{
		return value_ - samInt64;
	}
	//UInt64
	public static ulong HongUInt64(ulong value_)
	{
		return value_ - samUInt64;
	}
	
	
	//float
	public static float HongSingle(float value_)
	{
		return value_ - samfloat;
	}
	
	//Double
	public static double HongDouble(double value_)
	{
		return value_ - samdouble;
	}
	#endregion
}
