/*
 * Turns a string into XOR-scrambled Base64 and back. The UTF-8 bytes are XORed with a repeating
 * key and then wrapped in Base64. Decoding reverses those steps and applies the same XOR routine
 * again. Encode and Decode use the static per-process Key, while Encrypt and Decrypt take a
 * caller-supplied string key.
 */
using System;
using System.Text;

namespace Assets.Scripts.Common {
    public class B64X {

        /// <summary>
        /// A fresh 16-byte key is made each time the type initializes, so Encode output only
        /// decodes with Decode in the same process run.
        /// </summary>
        public static byte[] Key = Guid.NewGuid().ToByteArray();

        public static string Encode(string value) {
            return Convert.ToBase64String(Encode(Encoding.UTF8.GetBytes(value), Key));
        }

        public static string Decode(string value) {
            return Encoding.UTF8.GetString(Encode(Convert.FromBase64String(value), Key));
        }

        /// <summary>
        /// Crypting data with key.
        /// </summary>
        /// <param name="value">data for crypting</param>
        /// <param name="key">key</param>
        /// <returns>encrypted data</returns>
        public static string Encrypt(string value, string key) {
            return Convert.ToBase64String(Encode(Encoding.UTF8.GetBytes(value), Encoding.UTF8.GetBytes(key)));
        }

        /// <summary>
        /// Decrypting data with key.
        /// </summary>
        /// <param name="value">encrypted data</param>
        /// <param name="key">key</param>
        /// <returns>source data</returns>
        public static string Decrypt(string value, string key) {
            return Encoding.UTF8.GetString(Encode(Convert.FromBase64String(value), Encoding.UTF8.GetBytes(key)));
        }

        /// <summary>
        /// XORs each byte in place, wrapping j to 0 at the key's end; e.g. a 3-byte key over 5
        /// bytes uses key indices 0,1,2,0,1. Applying it twice restores the input, which is why
        /// both directions call it. An empty key throws at key[0] unless bytes is also empty.
        /// </summary>
        private static byte[] Encode(byte[] bytes, byte[] key) {
            for (int i = 0, j = 0; i < bytes.Length; i++) {
                bytes[i] ^= key[j];
                if (++j == key.Length) j = 0;
            }
            return bytes;
        }
    }
}
