/// <summary>
/// Password hashing for the web service: SHA-1 of the UTF-8 text as lowercase hex, as
/// CNetwork.Sha1Sum does.
/// </summary>
public class newCrypt
{
	public static string Sha1(string _text)
	{
		return CNetwork.Sha1Sum(_text);
	}
}
