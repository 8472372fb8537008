using System.Security.Cryptography;
using System.Text;

public partial class SafePlayerPrefs {

    /// <summary>
    /// The MD5 hash of the UTF-8 text, as 32 lowercase hex digits.
    /// </summary>
    public static string Md5Sum(string strToEncrypt) {
        byte[] hashBytes = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(strToEncrypt));
        StringBuilder hashString = new StringBuilder();

        foreach (byte b in hashBytes) {
            hashString.Append(b.ToString("x2"));
        }

        return hashString.ToString();
    }
}
