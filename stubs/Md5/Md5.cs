// Stand-in for the small MD5 helper the game's scripts call: Md5Sum gives the lowercase hex MD5
// of a string's UTF-8 bytes (used to sign highscore submissions).
using System;
using System.Security.Cryptography;
using System.Text;

public class Md5
{
	public static string Md5Sum(string strToEncrypt)
	{
		byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(strToEncrypt ?? string.Empty));
		return Convert.ToHexStringLower(hash);
	}
}
