/*
 * Tests the license layer: signing with the RSA class, saving and loading a key pair with round
 * trips for encryption, decryption and signing, the caret-separated license string, the license
 * check with its install-and-backup step, and the trial counters kept in remission.dat.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Sunny.License;
using Xunit;

public class LicenseTests
{
	[Fact]
	public void RsaSignVerifiesAndRefusesTamperedStream()
	{
		// A fresh 1024-bit framework key supplies the exponent, private exponent and modulus, so
		// the test needs no stored key.
		RSAParameters key = new RSACryptoServiceProvider(1024).ExportParameters(true);
		Sunny.Cryptography.RSA rsa = new Sunny.Cryptography.RSA();
		rsa.E = key.Exponent;
		rsa.D = key.D;
		rsa.N = key.Modulus;
		byte[] sign = rsa.Sign(new MemoryStream(Encoding.UTF8.GetBytes("licence data")));
		Assert.True(rsa.VerifySign(new MemoryStream(Encoding.UTF8.GetBytes("licence data")), sign));
		// Changing one letter of the data must make the same signature fail.
		Assert.False(rsa.VerifySign(new MemoryStream(Encoding.UTF8.GetBytes("licence datA")), sign));
	}

	[Fact]
	public void KeyPairSavedAndLoadedEncryptsDecryptsAndSigns()
	{
		Cryptography maker = new Cryptography();
		maker.CreateKeyPair();
		string pub = Path.Combine(TestEnv.Folder, "key.pub"), priv = Path.Combine(TestEnv.Folder, "key.priv");
		maker.SavePubKey(pub);
		maker.SavePrivKey(priv);

		Cryptography crypto = new Cryptography();
		crypto.LoadPubKey(pub);
		crypto.LoadPrivKey(priv);
		byte[] data = new byte[300];
		new Random(1).NextBytes(data);
		MemoryStream encrypted = new MemoryStream();
		crypto.Encrypt(new MemoryStream(data), encrypted);
		// The test expects 300 input bytes to come out as five blocks of 128 bytes each.
		Assert.Equal(5 * 128, encrypted.Length);
		encrypted.Position = 0;
		MemoryStream decrypted = new MemoryStream();
		crypto.Decrypt(encrypted, decrypted);
		Assert.Equal(data, decrypted.ToArray());

		byte[] sign = crypto.Sign(new MemoryStream(data));
		Assert.True(crypto.VerifySign(new MemoryStream(data), sign));
		data[0] ^= 1;
		Assert.False(crypto.VerifySign(new MemoryStream(data), sign));
	}

	[Fact]
	public void LicenseInfoRoundTripsThroughItsString()
	{
		LicenseInfo info = new LicenseInfo();
		// The string has nine caret-separated fields, and Period reads the seventh while LicenseId
		// reads the ninth.
		info.RequestFromString("Ivan^Petrov^Sunny^ivan@example.org^Replica^1.0^30^5^ID-7");
		LicenseInfo copy = new LicenseInfo();
		copy.RequestFromString(info.ToString());
		Assert.Equal("Ivan^Petrov^Sunny^ivan@example.org^Replica^1.0^30^5^ID-7", copy.ToString());
		Assert.Equal("30", copy.Period);
		Assert.Equal("ID-7", copy.LicenseId);
	}

	[Fact]
	public void LicenseCheckRefusesMissingAndForgedFilesAndInstallKeepsBackup()
	{
		// This clears license files and their backups from the shared folder, so leftovers cannot
		// affect the count.
		foreach (string f in Directory.GetFiles(TestEnv.Folder, "*.lic*")) File.Delete(f);
		Assert.Equal(0, new LicenseCheck().Checked);

		// A license line carrying a made-up signature must not be accepted.
		string forged = "Ivan^Petrov^Sunny^ivan@example.org^Replica^1.0^Infinity^5^ID-7^^^^^^"
			+ Convert.ToBase64String(new byte[128]);
		File.WriteAllText(Path.Combine(TestEnv.Folder, "old.lic"), forged);
		LicenseCheck check = new LicenseCheck();
		Assert.Equal(0, check.Checked);

		string other = Path.Combine(TestEnv.NewFolder("lic"), "new.lic");
		File.WriteAllText(other, forged.Replace("Ivan", "Oleg"));
		check.InstallLicenseFile(other);
		// Installing a license leaves the file already present as old.lic.bak and copies the new
		// file into the folder under its own name. The installed copy still checks as 0.
		Assert.True(File.Exists(Path.Combine(TestEnv.Folder, "old.lic.bak")));
		Assert.Equal(forged.Replace("Ivan", "Oleg"), File.ReadAllText(Path.Combine(TestEnv.Folder, "new.lic")));
		Assert.Equal(0, check.Checked);
		foreach (string f in Directory.GetFiles(TestEnv.Folder, "*.lic*")) File.Delete(f);
	}

	[Fact]
	public void TrialCountsLaunchesAndDaysInRemission()
	{
		// The file holds 16 bytes: a day counter at offset 0, the last date as ticks at offset 4,
		// and a launch counter at offset 12.
		string file = Path.Combine(TestEnv.Folder, "remission.dat");
		byte[] data = new byte[16];
		BitConverter.GetBytes(2u).CopyTo(data, 0);
		BitConverter.GetBytes((ulong)DateTime.Now.Date.AddDays(-3).Ticks).CopyTo(data, 4);
		BitConverter.GetBytes(5u).CopyTo(data, 12);
		File.WriteAllBytes(file, data);

		Trial trial = new Trial();
		// The 2 stored days plus the 3 days since the stored date give 5, and the 5 stored
		// launches plus this one give 6.
		Assert.Equal(5u, trial.Days);
		Assert.Equal(6u, trial.Launch);
		byte[] saved = File.ReadAllBytes(file);
		Assert.Equal((ulong)DateTime.Now.Date.Ticks, BitConverter.ToUInt64(saved, 4));
		// The second Trial counts one more launch, making 7.
		Assert.Equal(6u, new Trial().Launch - 1);

		// a new remission.dat holds ulong.MaxValue as its date: the first launch counts no days
		BitConverter.GetBytes(ulong.MaxValue).CopyTo(data, 4);
		File.WriteAllBytes(file, data);
		Assert.Equal(2u, new Trial().Days);
		File.Delete(file);
	}
}
