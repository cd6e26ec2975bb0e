using System;

namespace FensaRex.TestComplete.AgAgent.Core
{
	/// <summary>
	/// Provides service methods for values convertion and manipulation.
	/// </summary>
	internal class InteropAgent
	{
    /// <summary>
    /// The bit pattern is kept rather than the value, so -1 becomes 4294967295 with no overflow
    /// exception.
    /// </summary>
    internal static uint GetUInt32FromInt32(int value)
    {
      return BitConverter.ToUInt32(BitConverter.GetBytes(value), 0);
    }
		/// <summary>
		/// Creates <see cref="Int64"/> from its low- and high-order double word values.
		/// </summary>
		/// <param name="lo"><see cref="UInt32"/> low-order double word. It represents least significant half of the resulting <see cref="Int64"/> value.</param>
		/// <param name="hi"><see cref="Int32"/> high-order double word. It represents most significant half of the resulting <see cref="Int64"/> value.</param>
		internal static Int64 Int64FromComponents(UInt32 lo, Int32 hi)
		{
			// hi is widened with its sign before the shift, and lo is zero-extended, so its top
			// bit never spreads into the high half. For example, lo 0xFFFFFFFF with hi 0 gives
			// 4294967295.
			Int64 result = ((Int64)hi << 32) | lo;
			return result;
		}

		/// <summary>
		/// Creates <see cref="UInt64"/> from its low- and high-order double word values.
		/// </summary>
		/// <param name="lo"><see cref="UInt32"/> low-order double word. It represents least significant half of the resulting <see cref="UInt64"/> value.</param>
		/// <param name="hi"><see cref="UInt32"/> high-order double word. It represents most significant half of the resulting <see cref="UInt64"/> value.</param>
		internal static UInt64 UInt64FromComponents(UInt32 lo, UInt32 hi)
		{
			UInt64 result = ((UInt64)hi << 32) | lo;
			return result;
		}

		/// <summary>
		/// Retrieves <see cref="UInt32"/> low-order double word from the specified 64-bit signed integer.
		/// </summary>
		/// <param name="value"><see cref="Int64"/> value to extract the low-order double word from.</param>
		/// <returns><see cref="UInt32"/> value representing low-order double word of the specified <see cref="Int64"/>.</returns>
		internal static UInt32 Int64Lo(Int64 value)
		{
			// Masking first keeps the value within 0..0xFFFFFFFF, so Convert.ToUInt32 cannot throw
			// even for negative input; -1 gives 0xFFFFFFFF.
			return Convert.ToUInt32(value & 0xFFFFFFFF);
		}
		/// <summary>
		/// Retrieves <see cref="Int32"/> high-order double word from the specified 64-bit signed integer.
		/// </summary>
		/// <param name="value"><see cref="Int64"/> value to extract the high-order double word from.</param>
		/// <returns><see cref="Int32"/> value representing high-order double word of the specified <see cref="Int64"/>.</returns>
		internal static Int32 Int64Hi(Int64 value)
		{
			// Arithmetic shift keeps the sign, so the result always fits Int32; -1 gives -1, and
			// 0x100000000 gives 1.
			return Convert.ToInt32(value >> 32);
		}

		/// <summary>
		/// Retrieves <see cref="UInt32"/> low-order double word from the specified 64-bit unsigned integer.
		/// </summary>
		/// <param name="value"><see cref="UInt64"/> value to extract the low-order double word from.</param>
		/// <returns><see cref="UInt32"/> value representing low-order double word of the specified <see cref="UInt64"/>.</returns>
		internal static UInt32 UInt64Lo(UInt64 value)
		{
			return Convert.ToUInt32(value & 0xFFFFFFFF);
		}

		/// <summary>
		/// Retrieves <see cref="UInt32"/> high-order double word from the specified 64-bit unsigned integer.
		/// </summary>
		/// <param name="value"><see cref="UInt64"/> value to extract the high-order double word from.</param>
		/// <returns><see cref="UInt32"/> value representing high-order double word of the specified <see cref="UInt64"/>.</returns>
		internal static UInt32 UInt64Hi(UInt64 value)
		{
			// After shifting, at most 32 bits remain, so the conversion never overflows.
			return Convert.ToUInt32(value >> 32);
		}
		/// <summary>
		/// Converts the specified <see cref="Guid"/> object to its <see cref="String"/> representation.
		/// </summary>
		/// <param name="guid">The <see cref="Guid"/> that should be converted to the string.</param>
		/// <returns>A <see cref="String"/> containing value of the specified <see cref="Guid"/>.</returns>
		internal static string GuidToString(Guid guid)
		{
			string result = guid.ToString();
			// The result is always wrapped in braces, for example
			// {00000000-0000-0000-0000-000000000000}, whether or not ToString already added them.
			if (result[0] != '{')
			{
				result = "{" + result + "}";
			}
			return result;
		}
	}
}
