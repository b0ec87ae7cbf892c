/*
 * Static helpers that convert between raw bytes, UTF-8 text and Base64, each wrapping Convert and
 * Encoding calls with no shared state.
 */
using System;
using System.Text;

namespace WebSockets.LibraryClasess
{
    public class Base64Helper
    {
        public static String bytesToBase64(Byte[] bytes)
        {
            return Convert.ToBase64String(bytes, 0, bytes.Length);
        }
        public static String base64ToText(String sbase64)
        {
            // Throws FormatException on malformed Base64; decoded bytes are read as UTF-8.
            byte[] b = Convert.FromBase64String(sbase64);
            return Encoding.UTF8.GetString(b);
        }
        public static byte[] bytesToBase64bBytes(Byte[] bytes)
        {
            // Returns the Base64 characters themselves as bytes, not decoded data.
            return Encoding.UTF8.GetBytes(Convert.ToBase64String(bytes, 0, bytes.Length));
        }

        public static String Base64Encode(String plainText)
        {
            var plainTextBytes = Encoding.UTF8.GetBytes(plainText);
            return Convert.ToBase64String(plainTextBytes);
        }
    }
}
