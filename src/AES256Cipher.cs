using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// AES-256 (CBC, PKCS7) under a key derived from the caller's key by SHA-256. The cipher text is
/// Base64 of a random 16-byte IV followed by the encrypted bytes. Malformed cipher text throws
/// CryptographicException.
/// </summary>
public static class AES256Cipher
{
	public static string AES_encrypt(string plain, byte[] key)
	{
		return Convert.ToBase64String(Encrypt(Encoding.UTF8.GetBytes(plain), key));
	}

	public static string AES_decrypt(string encrypted, byte[] key)
	{
		return Encoding.UTF8.GetString(Decrypt(encrypted, key));
	}

	/// <summary>
	/// Encrypts raw bytes (e.g. an asset bundle) for AES_decrypt_byte.
	/// </summary>
	public static string AES_encrypt_byte(byte[] plain, string key)
	{
		return Convert.ToBase64String(Encrypt(plain, Encoding.UTF8.GetBytes(key)));
	}

	public static byte[] AES_decrypt_byte(string encrypted, string key)
	{
		return Decrypt(encrypted, Encoding.UTF8.GetBytes(key));
	}

	static Aes CreateAes(byte[] key)
	{
		Aes aes = Aes.Create();
		aes.Key = SHA256.HashData(key);
		aes.Mode = CipherMode.CBC;
		aes.Padding = PaddingMode.PKCS7;
		return aes;
	}

	static byte[] Encrypt(byte[] plain, byte[] key)
	{
		using (Aes aes = CreateAes(key))
		{
			aes.GenerateIV();
			byte[] body = aes.EncryptCbc(plain, aes.IV);
			byte[] result = new byte[aes.IV.Length + body.Length];
			aes.IV.CopyTo(result, 0);
			body.CopyTo(result, aes.IV.Length);
			return result;
		}
	}

	static byte[] Decrypt(string encrypted, byte[] key)
	{
		byte[] data;
		try
		{
			data = Convert.FromBase64String(encrypted);
		}
		catch (FormatException e)
		{
			throw new CryptographicException("cipher text is not Base64", e);
		}
		if (data.Length < 32)
		{
			throw new CryptographicException("cipher text is too short");
		}
		using (Aes aes = CreateAes(key))
		{
			return aes.DecryptCbc(new ReadOnlySpan<byte>(data, 16, data.Length - 16), new ReadOnlySpan<byte>(data, 0, 16));
		}
	}
}
