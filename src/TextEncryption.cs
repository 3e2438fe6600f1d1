/*
 * Reversibly transforms strings with a secret key in two ways: a repeating-key XOR, and DES with
 * Base64 text output. Each XOR pair is its own inverse, so decrypting with the same key and
 * matching encodings restores the input. Both DES methods use the static eight-byte IV and the
 * key's first eight characters. The instance property lazily creates one shared object.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

public class TextEncryption
{
	static TextEncryption _instance = null;
	public TextEncryption()
	{
	}
	public static TextEncryption instance
	{
		get{
			if (_instance == null) {
				_instance = new TextEncryption();
			}
			return _instance;
		}
	}

	public string TextEncrypt2(string content,string secretKey)
	{
		byte [] text = Encoding.Default.GetBytes(content);
		byte [] key = Encoding.Default.GetBytes(secretKey);
		int ON = text.Length;
		int JM = key.Length;
		for (int I = 0;I<ON;I++)
		{
			// The key repeats cyclically, so with a 3-byte key text byte 4 uses key[1]. An empty
			// key makes I%JM throw a divide-by-zero exception.
			text[I] ^= key[I%JM];
		}
		// Latin1 maps each byte 0–255 to one char, so Latin1.GetBytes in TextDecrypt2 recovers
		// exactly these bytes.
		return Encoding.Latin1.GetString(text);
	}

	public string TextDecrypt2(string content,string secretKey)
	{
		byte [] text = Encoding.Latin1.GetBytes(content);
		byte [] key = Encoding.Default.GetBytes(secretKey);
		int ON = text.Length;
		int JM = key.Length;
		for (int I = 0;I<ON;I++)
		{
			text[I] ^= key[I%JM];
		}
		return Encoding.Default.GetString(text);
	}

	public string TextEncrypt(string content,string secretKey)
	{
		char [] text = content.ToCharArray();
		char [] key = secretKey.ToCharArray();
		int ON = text.Length;
		int JM = key.Length;
		for (int I = 0;I<ON;I++)
		{
			// XOR acts on UTF-16 code units, so the result may hold control characters or unpaired
			// surrogates.
			text[I] ^= key[I%JM];
		}
		return new string(text);
	}
	
	public string TextDecrypt(string content,string secretKey)
	{
		char [] text = content.ToCharArray();
		char [] key = secretKey.ToCharArray();
		int ON = text.Length;
		int JM = key.Length;
		for (int I = 0;I<ON;I++)
		{
			text[I] ^= key[I%JM];
		}
		return new string(text);
	}

	public string EncryptDES(string encryptString, string encryptKey)  
	{  
		try  
		{  
			// Keys shorter than eight characters make Substring throw, which lands in the catch
			// below.
			byte[] rgbKey = Encoding.UTF8.GetBytes(encryptKey.Substring(0, 8));  
			byte[] rgbIV = Keys;  
			byte[] inputByteArray = Encoding.UTF8.GetBytes(encryptString);  
			DESCryptoServiceProvider dcsp = new DESCryptoServiceProvider();  
			MemoryStream mStream = new MemoryStream();  
			CryptoStream cStream = new CryptoStream(mStream, dcsp.CreateEncryptor(rgbKey, rgbIV), CryptoStreamMode.Write);  
			cStream.Write(inputByteArray, 0, inputByteArray.Length);  
			cStream.FlushFinalBlock();  
			return Convert.ToBase64String(mStream.ToArray());  
		}  
		catch
		{
			// On any failure the input comes back unchanged, indistinguishable from a successful
			// result by type.
			return encryptString;
		}  
	}  
	
	public string DecryptDES(string decryptString, string decryptKey)  
	{  
		try  
		{  
			byte[] rgbKey = Encoding.UTF8.GetBytes(decryptKey.Substring(0, 8));
			byte[] rgbIV = Keys;  
			byte[] inputByteArray = Convert.FromBase64String(decryptString);  
			DESCryptoServiceProvider DCSP = new DESCryptoServiceProvider();  
			MemoryStream mStream = new MemoryStream();  
			CryptoStream cStream = new CryptoStream(mStream, DCSP.CreateDecryptor(rgbKey, rgbIV), CryptoStreamMode.Write);  
			cStream.Write(inputByteArray, 0, inputByteArray.Length);  
			cStream.FlushFinalBlock();  
			return Encoding.UTF8.GetString(mStream.ToArray());  
		}  
		catch
		{
			return decryptString;
		}  
	} 

	public static string keyss = "CHANGEME";  
	private static byte[] Keys = { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08 };  
}
