/*
 * Applies a repeating-key XOR to text in four variants that differ only in how input and result
 * move between strings and bytes: UTF-16 chars, UTF-8, or the platform default encoding. Each
 * walks the input once and pairs element i with key element i modulo the key length. XOR with the
 * same key sequence undoes itself at the char or byte level.
 */
using System.Security.Cryptography;
using System.Text;
using UnityEngine;


public class EncryptUtils
{
    public static string XOREncrypt_bak(string str, string key)
    {

        int i;
        int num = key.Length;
        StringBuilder builder = new StringBuilder();
        char[] chArray = str.ToCharArray();
        int length = chArray.Length;
        for (i = 0; i < length; i++)
        {
            // The key char is picked cyclically: with a 3-char key, char 4 is XORed with key[1].
            // The key must be non-empty, or the modulo throws.
            char ch = (char)(chArray[i] ^ key.Substring(i % num, 1)[0]);
            builder.Append(ch);
        }
        return builder.ToString();
    }

    public static string XOREncryptFromString(string content, string key)
    {
        return XOREncryptFromBytes(Encoding.UTF8.GetBytes(content), key);
    }

    public static string XOREncryptFromBytes(byte[] bs, string key)
    {
        byte[] bk = Encoding.UTF8.GetBytes(key);
        int len = bk.Length;
        int j = 0;

        for (int i = 0, fLen = bs.Length; i < fLen; i++)
        {
            // Overwrites the caller's array in place. For key bytes "ab" (0x61, 0x62), index 3 is
            // XORed with 0x62.
            bs[i] = (byte)(bs[i] ^ bk[j % len]);
            j++;
        }
        return Encoding.UTF8.GetString(bs);
    }

    /// <summary>
    /// 加密
    /// </summary>
    /// <param name="p">内容</param>
    /// <param name="key">key</param>
    /// <returns></returns>
    public static string XOREncrypt(string p, string key)
    {
        int j = 0;
        // The content is encoded with the platform default encoding while the key uses UTF-8, and
        // the result is decoded back with the default encoding.
        byte[] ba = Encoding.Default.GetBytes(p);
        byte[] bk = Encoding.UTF8.GetBytes(key);
        int len = bk.Length;
        for (int i = 0, fLen = ba.Length; i < fLen; i++)
        {
            ba[i] = (byte)(ba[i] ^ bk[j % len]);
            j++;
        }
        return Encoding.Default.GetString(ba);
    }

    /// <summary>
    /// XOR加密算法(异或加密算法)
    /// </summary>
    /// <param name="code"></param>
    /// <param name="key"></param>
    /// <returns></returns>
    public static string XOREncrypt_bak2(string code, string key)
    {
        byte[] ba = Encoding.UTF8.GetBytes(code);
        byte[] bk = Encoding.UTF8.GetBytes(key);

        int baLen = ba.Length;
        int bkLen = bk.Length;

        // Results go into a separate array, so ba keeps the original bytes.
        byte[] bb = new byte[baLen];


        int j = 0;
        for (int i = 0; i < baLen; i++)
        {
            bb[i] = (byte)(ba[i] ^ bk[j % bkLen]);
            j++;
        }

        string str = Encoding.Default.GetString(bb);
        return str;

    }
}
