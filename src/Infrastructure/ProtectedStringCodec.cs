/*
 * Encrypts strings for the current Windows user with DPAPI and fixed entropy, storing them as
 * Base64 and reversing both steps to decrypt; TryUnprotect turns decryption failures into null.
 */
using System.Security.Cryptography;
using System.Text;

internal class ProtectedStringCodec : ImportSink
{
    private readonly byte[] entropy;
    private readonly string entropyText = "Oblatix ticket key!";

    public ProtectedStringCodec()
    {
        // The entropy bytes are the UTF-16 encoding of the text, so changing the text or the
        // encoding makes earlier protected values unreadable.
        this.entropy = Encoding.Unicode.GetBytes(entropyText);
    }

    public string Protect(string text)
    {
        return System.Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(text), entropy, DataProtectionScope.CurrentUser));
    }

    public string Unprotect(string protectedText)
    {
        return Encoding.UTF8.GetString(ProtectedData.Unprotect(System.Convert.FromBase64String(protectedText), entropy, DataProtectionScope.CurrentUser));
    }

    public string TryUnprotect(string protectedText)
    {
        try
        {
            return Unprotect(protectedText);
        }
        catch (CryptographicException)
        {
            // Only CryptographicException becomes null; invalid Base64 raises FormatException,
            // which is not caught here.
            return null;
        }
    }
}
