/*
 * Holds one RSA key pair in RSAParameters fields and uses it with 1024-bit keys to block-encrypt,
 * sign and verify streams. Keys come from CreateKeyPair or from XML key files read by LoadPubKey
 * and LoadPrivKey, and SavePubKey and SavePrivKey write them back out. The other methods read the
 * fields, so a key must be loaded or created before they are called. Encrypt and Decrypt are a
 * matched pair: Encrypt writes 128-byte OAEP blocks followed by a 128-byte SHA-1 signature over
 * the plaintext, and Decrypt reads that layout back, restoring the plaintext and throwing if the
 * signature does not match.
 */
using System.Security.Cryptography;
using System.IO;

namespace Sunny.License
{
    public class Cryptography
    {
        private const int KeyLen=1024;
        /// <summary>
        /// Largest plaintext one OAEP block can carry with a 1024-bit key and SHA-1 padding: 128 -
        /// 2*20 - 2 = 86 bytes, and each such block encrypts to 128 bytes.
        /// </summary>
        private const int MaxRSABlockSize=86;

        /// <summary>
        /// Public half (Modulus and Exponent), filled by LoadPubKey or CreateKeyPair and needed by
        /// Encrypt and VerifySign.
        /// </summary>
        public RSAParameters rsaencpub;
        /// <summary>
        /// Full private parameters; Encrypt, Sign and Decrypt clone D, DP, DQ, InverseQ, P and Q,
        /// so a null part there throws NullReferenceException.
        /// </summary>
        public RSAParameters rsaencpriv;
        private bool EncPubPresent;
        private bool EncPrivPresent;

        public void LoadPubKey(string pFileName)
        {
            rsaencpub=DeserializeRSAKey1(pFileName,false);
            EncPubPresent=true;
        }

        public void LoadPrivKey(string pFileName)
        {
            rsaencpriv=DeserializeRSAKey1(pFileName,true);
            EncPrivPresent=true;
        }

        /// <summary>
        /// Both fields are exported from the same provider, so the two halves belong to one pair.
        /// </summary>
        public void CreateKeyPair()
        {
            RSACryptoServiceProvider rsa=new RSACryptoServiceProvider(KeyLen);
            rsaencpriv=rsa.ExportParameters(true);
            rsaencpub=rsa.ExportParameters(false);
            EncPrivPresent=true;
            EncPubPresent=true;
        }

        public void SavePubKey(string pFileName)
        {
            SerializeRSAKey1(rsaencpub,pFileName,false);
        }

        public void SavePrivKey(string pFileName)
        {
            SerializeRSAKey1(rsaencpriv,pFileName,true);
        }

        /// <summary>
        /// Output is one 128-byte block per full 86-byte input block, then one 128-byte block for
        /// the leftover bytes (written even when none are left), then a 128-byte signature; 200
        /// input bytes give 2 full blocks plus 28 leftover bytes, so 3*128 + 128 = 512 bytes. Both
        /// keys must be present.
        /// </summary>
        public void Encrypt(Stream src,Stream dst)
        {
            RSACryptoServiceProvider rsa=new RSACryptoServiceProvider(KeyLen);
            RSAParameters rsaParam;

            rsaParam = new RSAParameters();
            rsaParam.Exponent=(byte[])rsaencpub.Exponent.Clone();
            rsaParam.Modulus=(byte[])rsaencpub.Modulus.Clone();
            rsa.ImportParameters(rsaParam);

            byte[] InBlock=new byte[MaxRSABlockSize];
            byte[] Digest=new byte[MaxRSABlockSize];
            HashAlgorithm digest=new SHA1CryptoServiceProvider();
            digest.Initialize();
            int NumRead;
            // The loop ends on the first read that returns fewer than 86 bytes, leaving NumRead
            // between 0 and 85.
            while((NumRead=src.Read(InBlock,0,MaxRSABlockSize))==MaxRSABlockSize)
                {
                    digest.TransformBlock(InBlock,0,MaxRSABlockSize,Digest,0);
                    byte[] OutBlock = rsa.Encrypt(InBlock,true);
                    dst.Write(OutBlock,0,OutBlock.Length);
                }
            // TransformFinalBlock hashes the leftover bytes and returns a copy of just those
            // bytes, so only NumRead bytes are encrypted next.
            InBlock=digest.TransformFinalBlock(InBlock,0,NumRead);
            Digest=rsa.Encrypt(InBlock,true);
            dst.Write(Digest,0,Digest.Length);
            // The provider switches to the private key only after all data blocks are encrypted,
            // because the signature needs it.
            rsaParam.D=(byte[])rsaencpriv.D.Clone();
            rsaParam.DP=(byte[])rsaencpriv.DP.Clone();
            rsaParam.DQ=(byte[])rsaencpriv.DQ.Clone();
            rsaParam.Exponent=(byte[])rsaencpriv.Exponent.Clone();
            rsaParam.InverseQ=(byte[])rsaencpriv.InverseQ.Clone();
            rsaParam.Modulus=(byte[])rsaencpriv.Modulus.Clone();
            rsaParam.P=(byte[])rsaencpriv.P.Clone();
            rsaParam.Q=(byte[])rsaencpriv.Q.Clone();
            rsa.ImportParameters(rsaParam);
            AsymmetricSignatureFormatter RSAFormatter=new RSAPKCS1SignatureFormatter(rsa);
            RSAFormatter.SetHashAlgorithm("SHA1");
            // digest.Hash is the SHA-1 of all the plaintext; Decrypt recomputes it from the
            // decrypted blocks and checks it against this signature.
            Digest=RSAFormatter.CreateSignature(digest.Hash);
            dst.Write(Digest,0,Digest.Length);
        }

        /// <summary>
        /// Hashes all of src from position 0, so src must be seekable, and returns a 128-byte
        /// PKCS#1 v1.5 SHA-1 signature made with the private key for VerifySign to check.
        /// </summary>
        public byte[] Sign(Stream src)
        {
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(KeyLen);
            HashAlgorithm digest = new SHA1CryptoServiceProvider();
            src.Seek(0, SeekOrigin.Begin);
            digest.Initialize();
            digest.ComputeHash(src);

            RSAParameters rsaParam;
            rsaParam = new RSAParameters();
            rsaParam.D = (byte[])rsaencpriv.D.Clone();
            rsaParam.DP = (byte[])rsaencpriv.DP.Clone();
            rsaParam.DQ = (byte[])rsaencpriv.DQ.Clone();
            rsaParam.Exponent = (byte[])rsaencpriv.Exponent.Clone();
            rsaParam.InverseQ = (byte[])rsaencpriv.InverseQ.Clone();
            rsaParam.Modulus = (byte[])rsaencpriv.Modulus.Clone();
            rsaParam.P = (byte[])rsaencpriv.P.Clone();
            rsaParam.Q = (byte[])rsaencpriv.Q.Clone();

            rsa.ImportParameters(rsaParam);
            AsymmetricSignatureFormatter RSAFormatter = new RSAPKCS1SignatureFormatter(rsa);
            RSAFormatter.SetHashAlgorithm("SHA1");
            byte[] Digest = RSAFormatter.CreateSignature(digest.Hash);
            return Digest;
        }

        /// <summary>
        /// Rehashes src from its start and returns whether pDigest is a valid signature of that
        /// hash under the public key, giving false on a mismatch.
        /// </summary>
        public bool VerifySign(Stream src, byte[] pDigest)
        {
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(KeyLen);
            RSAParameters rsaParam;

            rsaParam = new RSAParameters();
            rsaParam.Exponent = (byte[])rsaencpub.Exponent.Clone();
            rsaParam.Modulus = (byte[])rsaencpub.Modulus.Clone();
            rsa.ImportParameters(rsaParam);

            HashAlgorithm digest = new SHA1CryptoServiceProvider();
            digest.Initialize();
            src.Seek(0, SeekOrigin.Begin);

            digest.ComputeHash(src);

            AsymmetricSignatureDeformatter RSADeformatter = new RSAPKCS1SignatureDeformatter(rsa);
            RSADeformatter.SetHashAlgorithm("SHA1");
            return RSADeformatter.VerifySignature(digest.Hash, pDigest);
        }

        /// <summary>
        /// Reverses Encrypt: each 128-byte block before the last is decrypted with the private key,
        /// hashed and written to dst, and the final 128 bytes are read as the signature.
        /// </summary>
        public void Decrypt(Stream src, Stream dst)
        {
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(KeyLen);
            RSAParameters rsaParam;

            rsaParam = new RSAParameters();
            rsaParam.D = (byte[])rsaencpriv.D.Clone();
            rsaParam.DP = (byte[])rsaencpriv.DP.Clone();
            rsaParam.DQ = (byte[])rsaencpriv.DQ.Clone();
            rsaParam.Exponent = (byte[])rsaencpriv.Exponent.Clone();
            rsaParam.InverseQ = (byte[])rsaencpriv.InverseQ.Clone();
            rsaParam.Modulus = (byte[])rsaencpriv.Modulus.Clone();
            rsaParam.P = (byte[])rsaencpriv.P.Clone();
            rsaParam.Q = (byte[])rsaencpriv.Q.Clone();
            rsa.ImportParameters(rsaParam);
            
            byte[] SignBlock = new byte[128];
            byte[] Digest = new byte[MaxRSABlockSize];
            HashAlgorithm digest = new SHA1CryptoServiceProvider();
            digest.Initialize();
            // Stopping while 128 bytes remain leaves the stream at the signature; a 512-byte input
            // decrypts the blocks at 0, 128 and 256 and stops at 384.
            while (src.Position < src.Length - 128)
            {
                src.Read(SignBlock, 0, 128);
                byte[] DataBlock = rsa.Decrypt(SignBlock, true);
                digest.TransformBlock(DataBlock, 0, DataBlock.Length, Digest, 0);
                dst.Write(DataBlock, 0, DataBlock.Length);
            }

            Digest=new byte[0];
            digest.TransformFinalBlock(Digest,0,0);
            Digest=digest.Hash;

            // Verification needs only the public exponent and modulus, taken here from the private
            // parameters, so rsaencpub is not needed.
            rsaParam = new RSAParameters();
            rsaParam.Exponent = (byte[])rsaencpriv.Exponent.Clone();
            rsaParam.Modulus = (byte[])rsaencpriv.Modulus.Clone();
            rsa.ImportParameters(rsaParam);
            AsymmetricSignatureDeformatter RSADeformatter = new RSAPKCS1SignatureDeformatter(rsa);
            src.Read(SignBlock, 0, SignBlock.Length);
            RSADeformatter.SetHashAlgorithm("SHA1");
            // A mismatch throws, and by then dst already holds the decrypted data.
            if (!RSADeformatter.VerifySignature(Digest, SignBlock))
                throw new CryptographicException("The signature does not match the decrypted data.");
        }

        /// <summary>
        /// Writes the key as the provider's XML string in UTF-8, replacing any existing file;
        /// SerializePrivate chooses whether the private parts are included.
        /// </summary>
        private void SerializeRSAKey1(RSAParameters rp,string file,bool SerializePrivate)
        {
            using(FileStream fs=new FileStream(file,FileMode.Create,FileAccess.Write,FileShare.None))
                {
                    RSACryptoServiceProvider rsa=new RSACryptoServiceProvider(KeyLen);
                    rsa.ImportParameters(rp);
                    byte[] val = System.Text.Encoding.UTF8.GetBytes(rsa.ToXmlString(SerializePrivate));
                    fs.Write(val,0,val.Length);
                    fs.Close();
                }
        }

        /// <summary>
        /// Reads the whole file as UTF-8 XML into a provider and exports the public parameters,
        /// plus the private ones when DeserializePrivate is true.
        /// </summary>
        private RSAParameters DeserializeRSAKey1(string file,bool DeserializePrivate)
        {
            RSACryptoServiceProvider rsa=new RSACryptoServiceProvider(KeyLen);
            byte[] val;

            using(FileStream fs=new FileStream(file,FileMode.Open,FileAccess.Read,FileShare.Read))
                {
                    val=new byte[fs.Length];
                    fs.Read(val,0,val.Length);
                    rsa.FromXmlString(System.Text.Encoding.UTF8.GetString(val));
                    fs.Close();
                }
            return rsa.ExportParameters(DeserializePrivate);
        }
    }
}
