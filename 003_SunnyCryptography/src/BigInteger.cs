/*
 * Converts unsigned big-endian byte arrays to and from System.Numerics.BigInteger, and modPow
 * hands the work to its ModPow.
 */
using System;

namespace Sunny.Cryptography
{
	/// <summary>
	/// Unsigned big integer for RSA: bytes are big-endian, the arithmetic is System.Numerics'.
	/// </summary>
	public class BigInteger
	{
		private System.Numerics.BigInteger _Value;

		private BigInteger(System.Numerics.BigInteger pValue)
		{
			_Value = pValue;
		}

		public BigInteger(byte[] pBigEndian)
		{
			// The extra zero top byte keeps the value non-negative: {0x80} reads as 128, not -128.
			byte[] little = new byte[pBigEndian.Length + 1];
			for (int i = 0; i < pBigEndian.Length; i++)
				little[i] = pBigEndian[pBigEndian.Length - 1 - i];
			_Value = new System.Numerics.BigInteger(little);
		}

		public BigInteger modPow(BigInteger pExponent, BigInteger pModulus)
		{
			return new BigInteger(System.Numerics.BigInteger.ModPow(_Value, pExponent._Value, pModulus._Value));
		}

		public byte[] getBytes()
		{
			byte[] little = _Value.ToByteArray();
			int length = little.Length;
			// Drops the high zero bytes, such as the sign byte that 128 carries; zero yields an
			// empty array.
			while (length > 0 && little[length - 1] == 0)
				length--;
			byte[] big = new byte[length];
			for (int i = 0; i < length; i++)
				big[i] = little[length - 1 - i];
			return big;
		}
	}
}
