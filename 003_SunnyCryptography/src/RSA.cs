/*
 * Signs a stream by hashing it with SHA-1 and raising that hash, as a big integer, to the private
 * exponent modulo N. Verifies by raising a signature to the public exponent and comparing the
 * result with the stream's hash. Keys come in as byte arrays through write-only properties, so D
 * and N must be set before Sign, and E and N before VerifySign.
 */
using System.Security.Cryptography;

using BigInteger = Sunny.Cryptography.BigInteger;

namespace Sunny.Cryptography
{
	public class RSA
	{
		private BigInteger _E;
		private BigInteger _D;
		private BigInteger _N;
		public byte[] E{
			set
			{
				_E = new BigInteger(value);
			}
		}
		public byte[] D
		{
			set
			{
				_D = new BigInteger(value);
			}
		}
		public byte[] N
		{
			set
			{
				_N = new BigInteger(value);
			}
		}

		public byte[] Sign(System.IO.Stream src)
		{
			System.Security.Cryptography.HashAlgorithm md5 = new System.Security.Cryptography.SHA1CryptoServiceProvider();
			// Rewinds so the hash always covers the whole stream, whatever was read before; the
			// stream must support seeking.
			src.Seek(0,System.IO.SeekOrigin.Begin);
			md5.Initialize();
			md5.ComputeHash(src);
			BigInteger digest = new BigInteger(md5.Hash);

			BigInteger Sign=digest.modPow(_D,_N);
			return Sign.getBytes();
		}
		public bool VerifySign(System.IO.Stream src,byte[] pDigest)
		{
			System.Security.Cryptography.HashAlgorithm md5 = new System.Security.Cryptography.SHA1CryptoServiceProvider();
			src.Seek(0,System.IO.SeekOrigin.Begin);
			md5.Initialize();
			md5.ComputeHash(src);

			BigInteger digest = new BigInteger(pDigest);
			// The signature is the byte form of a value below N; undoing it with E should give
			// back the hash.
			byte[] test=digest.modPow(_E,_N).getBytes();
			// The recovered bytes must equal the fresh hash in both length and content for the
			// signature to count.
			if(test.Length!=md5.Hash.Length)return false;
			for(int i=0;i<test.Length;i++)if(test[i]!=md5.Hash[i])
											 return false;

			return true;
		}

	}
}
