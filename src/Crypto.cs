using System.Security.Cryptography;
using System.Text;

// Symmetric cipher of the packets: AES-CBC with a key and an IV derived from the two strings it is given.
public class Crypto
{
	private readonly byte[] key;
	private readonly byte[] iv;

	public Crypto(string iv, string secret)
	{
		key = SHA256.HashData(Encoding.UTF8.GetBytes(secret));
		this.iv = MD5.HashData(Encoding.UTF8.GetBytes(iv));
	}

	public byte[] encrypt(byte[] data)
	{
		using (Aes aes = create())
		{
			return aes.EncryptCbc(data, iv);
		}
	}

	public byte[] decrypt(byte[] data)
	{
		using (Aes aes = create())
		{
			return aes.DecryptCbc(data, iv);
		}
	}

	private Aes create()
	{
		Aes aes = Aes.Create();
		aes.Key = key;
		return aes;
	}
}
