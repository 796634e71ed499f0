/*
 * Obscures strings by XOR-ing their UTF-8 bytes with a repeating key and wrapping the result in
 * Base64. Because XOR undoes itself, one private routine serves both directions. Encode and Decode
 * use the built-in key, while Encrypt and Decrypt take a caller key.
 */
using System;
using System.Text;

namespace Assets.Scripts.Common
{
    public class B64X
    {
        /// <summary>
        /// A new random GUID is made each time the program runs, so Encode output can only be
        /// decoded within the same run.
        /// </summary>
        public static byte[] Key = Guid.NewGuid().ToByteArray();

        public static string Encode(string value)
        {
            return Convert.ToBase64String(Encode(Encoding.UTF8.GetBytes(value), Key));
        }

        public static string Decode(string value)
        {
            return Encoding.UTF8.GetString(Encode(Convert.FromBase64String(value), Key));
        }

        public static string Encrypt(string value, string key)
        {
            return Convert.ToBase64String(Encode(Encoding.UTF8.GetBytes(value), Encoding.UTF8.GetBytes(key)));
        }

        public static string Decrypt(string value, string key)
        {
            return Encoding.UTF8.GetString(Encode(Convert.FromBase64String(value), Encoding.UTF8.GetBytes(key)));
        }

        private static byte[] Encode(byte[] bytes, byte[] key)
        {
            var kix = 0;
            for (int cix = 0; cix < bytes.Length; cix++)
            {
                // The key index wraps, so with a 3-byte key the fourth byte uses key[0] again. The
                // array is changed in place and then returned.
                bytes[cix] ^= key[kix];
                if (++kix == key.Length)
                    kix = 0;
            }
            return bytes;
        }
    }
}
