using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// セーブデータの暗号化
/// AES-128 (CBC, PKCS7), the scheme InputController uses for its settings file. Strings go through
/// UTF-8 and Base64, so the result is plain text; Decrypt throws on data it did not make.
/// </summary>
public static class Crypt
{
	private const string AesIV = @"PLACEHOLDER_IV16";
	private const string AesKey = @"PLACEHOLDER_KEY1";

	private static Aes Create()
	{
		Aes aes = Aes.Create();
		aes.BlockSize = 128;
		aes.KeySize = 128;
		aes.Padding = PaddingMode.PKCS7;
		aes.Mode = CipherMode.CBC;
		aes.Key = Encoding.UTF8.GetBytes(AesKey);
		aes.IV = Encoding.UTF8.GetBytes(AesIV);
		return aes;
	}

	public static byte[] Encrypt(byte[] data)
	{
		using (Aes aes = Create())
		{
			return aes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length);
		}
	}

	public static byte[] Decrypt(byte[] data)
	{
		using (Aes aes = Create())
		{
			return aes.CreateDecryptor().TransformFinalBlock(data, 0, data.Length);
		}
	}

	public static string Encrypt(string text)
	{
		return Convert.ToBase64String(Encrypt(Encoding.UTF8.GetBytes(text)));
	}

	public static string Decrypt(string cryptText)
	{
		return Encoding.UTF8.GetString(Decrypt(Convert.FromBase64String(cryptText)));
	}
}
