using System.Text;

/// <summary>
/// MD5摘要: the password digests sent to the account server.
/// </summary>
public class MD5
{
    /// <summary>
    /// MD5 of the text's UTF-8 bytes as 32 lower-case hex digits; null counts as empty text.
    /// </summary>
    public static string GetMd5String(string str)
    {
        byte[] data = Encoding.UTF8.GetBytes(str == null ? string.Empty : str);
        byte[] hash;
        using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
        {
            hash = md5.ComputeHash(data);
        }
        StringBuilder sb = new StringBuilder(hash.Length * 2);
        for (int i = 0; i < hash.Length; i++)
        {
            sb.Append(hash[i].ToString("x2"));
        }
        return sb.ToString();
    }
}
