using System;
using System.Text;

namespace Acme.Utils
{
    /// <summary>
    /// Encodes the project configuration for the launcher page.
    /// </summary>
    public static class EncodeUtils
    {
        public static string Base64Encode(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text ?? string.Empty));
        }

        /// <summary>Escapes a Base64 text so it can be placed in a URL or script string.</summary>
        public static string GetEscapedEncoded64(string encoded)
        {
            return Uri.EscapeDataString(encoded ?? string.Empty);
        }
    }
}
