using System;
using System.Security.Cryptography;
using System.Text;

public class RCUtils
{
	public static string md5Sum(string text)
	{
		byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(text));
		return Convert.ToHexString(hash).ToLowerInvariant();
	}
}
