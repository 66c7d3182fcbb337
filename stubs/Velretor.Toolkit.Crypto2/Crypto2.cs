namespace Velretor.Toolkit.Crypto2
{
    /// <summary>
    /// Stand-in for the maker's cipher library, used by Licence. It decodes nothing: every text
    /// decrypts to an empty string, so a licence file reads as no licence.
    /// </summary>
    public class Crypto2
    {
        public string Decrypt(string text)
        {
            return string.Empty;
        }
    }
}
