/*
 * String helpers: an MD5 hex digest and positional {0}, {1} placeholder substitution.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Security.Cryptography;

public class StringUtils
{
	public StringUtils()
	{
	}

	public static string Md5(string str)
	{

		// Encoding.Default depends on the platform, so the same text can hash differently on
		// different systems; the digest is 32 upper-case hex characters.
		byte[] result= Encoding.Default.GetBytes(str);
		byte[] output= MD5.Create().ComputeHash(result);
		StringBuilder sb = new StringBuilder();
		foreach (byte b in output) {
			sb.Append(b.ToString("X2"));
		}
		return sb.ToString();
	}

	public static string substitute(string str, params string[] rest)
	{
		if (str == null) return string.Empty;
		
		// Replace all of the parameters in the msg string.
		int len = rest.Length;
		for (int i=0;i<len;i++) {			
			Regex rgx = new Regex("\\{" + i + "\\}");
			// Placeholders are replaced one index at a time, so a value that contains {1} is
			// replaced again in a later pass, and $ sequences in a value act as regex
			// substitutions.
			str = rgx.Replace(str, rest[i]);
		}
		
		return str;
	}

	public static string substituteByStringAry(string str, string[] rest)
	{
		if (str == null) return string.Empty;
		int len = rest.Length;
		for (int i=0;i<len;i++) {			
			Regex rgx = new Regex("\\{" + i + "\\}");
			str = rgx.Replace(str, rest[i]);
		}
		return str;
	}
}
