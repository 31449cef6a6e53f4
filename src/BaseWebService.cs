using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Shared by the web services: the version suffix every request carries and the hash that signs
/// score submissions.
/// </summary>
public class BaseWebService
{
	protected const string kVersionParam = "&Version=1.5.1";
	protected const string HighScoreHashWord = "HashWordPlaceholder";

	/// <summary>
	/// Lower-case hex MD5 of the UTF-8 bytes, as the server's PHP md5() computes it.
	/// </summary>
	protected static string Md5Sum(string strToEncrypt)
	{
		byte[] hashBytes = new MD5CryptoServiceProvider().ComputeHash(new UTF8Encoding().GetBytes(strToEncrypt));
		string hashString = "";
		for (int i = 0; i < hashBytes.Length; i++)
		{
			hashString += hashBytes[i].ToString("x2");
		}
		return hashString;
	}
}
