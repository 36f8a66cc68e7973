/*
 * Encrypts and decrypts strings with a Rijndael cipher whose key and IV come from a password, and
 * also offers SHA-256 hashing and cryptographic random bytes. The public string methods turn text
 * into UTF-16 bytes and derive the key and IV from one PasswordDeriveBytes instance. They pass
 * these to private byte-array overloads that stream the data through a CryptoStream into memory,
 * and the ciphertext travels as Base64. Decryption only round-trips with the same password,
 * because key and IV come from the derivation alone.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    public class Encryption
    {
        private static byte[] EncryptString(byte[] clearText, byte[] Key, byte[] IV)
        {
            MemoryStream ms = new MemoryStream();
            Rijndael alg = Rijndael.Create();
            alg.Key = Key;
            alg.IV = IV;
            CryptoStream cs = new CryptoStream(ms, alg.CreateEncryptor(), CryptoStreamMode.Write);
            cs.Write(clearText, 0, clearText.Length);
            // Close flushes the final padded block into ms, so calling ToArray before it would
            // lose the last block.
            cs.Close();
            byte[] encryptedData = ms.ToArray();
            return encryptedData;
        }

        public static string EncryptString(string clearText, string Password)
        {
            // Null is encrypted like an empty string: padding alone gives one 16-byte block, which
            // is 24 Base64 characters.
            if (clearText == null) clearText = "";

            // convert from clear text to bytes
            Byte[] clearBytes = System.Text.Encoding.Unicode.GetBytes(clearText);
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(Password, 
                                                              new byte[] { 0x00, 0x00, 0x00, 0x00, 
                                                                           0x00, 0x00, 0x00, 0x00, 
                                                                           0x00, 0x00, 0x00, 0x00, 
                                                                           0x00, 0x00, 0x00, 0x00 });
            // Encrypt the data
            byte[] encryptedData = Encryption.EncryptString(clearBytes, pdb.GetBytes(32), pdb.GetBytes(16));

            // return the encrypted bytes as a Base64 encoded string
            return Convert.ToBase64String(encryptedData);
        }

        private static byte[] DecryptString(byte[] cipherData, byte[] Key, byte[] IV)
        {
            MemoryStream ms = new MemoryStream();
            Rijndael alg = Rijndael.Create();
            alg.Key = Key;
            alg.IV = IV;
            // A decryptor in write mode takes ciphertext in and leaves plaintext in ms; padding is
            // removed on Close, where a wrong password or truncated data may throw a
            // CryptographicException.
            CryptoStream cs = new CryptoStream(ms, alg.CreateDecryptor(), CryptoStreamMode.Write);
            cs.Write(cipherData, 0, cipherData.Length);
            cs.Close();
            byte[] decryptedData = ms.ToArray();
            return decryptedData;
        }

        public static string DecryptString(string cipherText, string Password)
        {
            // The input must be Base64 as produced by EncryptString; other text throws
            // FormatException before any decryption.
            byte[] cipherBytes = Convert.FromBase64String(cipherText);
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(Password,
                                                              new byte[] { 0x00, 0x00, 0x00, 0x00,
                                                                           0x00, 0x00, 0x00, 0x00,
                                                                           0x00, 0x00, 0x00, 0x00,
                                                                           0x00, 0x00, 0x00, 0x00 });
            byte[] decryptedData = Encryption.DecryptString(cipherBytes, pdb.GetBytes(32), pdb.GetBytes(16));
            // Decodes as UTF-16 to mirror the encoding used when encrypting.
            return System.Text.Encoding.Unicode.GetString(decryptedData);
        }

        /// <summary>
        /// Helper method to calculate a hash for the specified byte array
        /// </summary>
        /// <param name="data">
        /// Array to hash
        /// </param>
        /// <returns>
        /// generated hash
        /// </returns>
        public static byte[] CreateHash(byte[] data)
        {
            using (SHA256 sha = SHA256.Create())
            {
                return sha.ComputeHash(data);
            }
        }

        /// <summary>
        /// Helper method to generate a random number with length of num_bytes
        /// </summary>
        /// <param name="byteLength">
        /// number of bytes to genererate
        /// </param>
        /// <returns></returns>
        public static byte[] CreateRandomNumber(int byteLength)
        {
            // Lengths below one give null rather than an empty array, so callers must check for
            // null.
            if (byteLength < 1)
                return null;

            byte[] data = new byte[byteLength];
            RandomNumberGenerator rng = new RNGCryptoServiceProvider();
            rng.GetBytes(data);
            return data;
        }
    }
}
