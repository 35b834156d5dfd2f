/*
 * Encrypts text with AES under a fixed key and IV decoded from base64 constants and returns
 * base64, and Decrypt reverses those steps. Each call builds a fresh Aes through CreateAes, so
 * calls share no cipher state. Test logs a round trip and whether it reproduces the input.
 */
using System.Security.Cryptography;
using System.IO;
using System;
using UnityEngine;

public class CryptoAES : MonoBehaviour {

	static readonly string m_KEY ="<AES_KEY_BASE64>";
	
	static readonly string m_IV ="<AES_IV_BASE64>";
	
	public static string Encrypt(string plainText)
	{
		var aes = CreateAes();

		var encryptor = aes.CreateEncryptor(aes.Key, aes.IV);
		
		byte[] encrypted;
		
		using (var msEncrypt = new MemoryStream())
		{
			using (var csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
			using (var swEncrypt = new StreamWriter(csEncrypt))
			{
				swEncrypt.Write(plainText);
			}
			// Read only after the writer and CryptoStream are disposed, because disposing flushes
			// the final padded block into the memory stream.
			encrypted = msEncrypt.ToArray();
		}
		
		return Convert.ToBase64String(encrypted);
	}
	
	public static string Decrypt(string encryptedText)
	{
		var aes = CreateAes();

		var decryptor = aes.CreateDecryptor(aes.Key, aes.IV);
		
		string plainText;

		// Input must be base64 made by Encrypt with the same key and IV; other input makes
		// FromBase64String or the padding check throw.
		using (var msDecrypt = new MemoryStream(Convert.FromBase64String(encryptedText)))
		{
			using (var csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
			using (var srDecrypt = new StreamReader(csDecrypt))
			{
				plainText = srDecrypt.ReadToEnd();
			}
		}
		
		return plainText;
	}
	
	public static void Test()
	{
		Debug.Log("Encrypting dupa...");
		Debug.Log(Encrypt("dupa"));

		Debug.Log("Decrypting...");
		Debug.Log(Decrypt(Encrypt("dupa")));

		Debug.Log((Decrypt(Encrypt("dupa")) == "dupa") ? "Test passed" : "Test failed");
	}
	
	private static Aes CreateAes()
	{
		Aes aes = Aes.Create();
		aes.Key = Convert.FromBase64String(m_KEY);
		aes.IV = Convert.FromBase64String(m_IV);
		
		return aes;
	}
}
