/*
 * Wraps SHA-256 hashing and cryptographic random bytes. Each call creates and disposes its own
 * algorithm object.
 */
using System.Security.Cryptography;

namespace ZALVAREN.Cryptogrphy
{
    public static class CryptoTools
    {
        public static byte[] CreateSha256Hash(byte[] data)
        {
            using (SHA256 sha = SHA256.Create())
            {
                return sha.ComputeHash(data);
            }
        }

        /// <summary>
        /// Fills length bytes from the cryptographic generator; 0 gives an empty array and a
        /// negative length throws OverflowException.
        /// </summary>
        public static byte[] CreateRandomNumber(int length)
        {
            byte[] data = new byte[length];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(data);
            }
            return data;
        }
    }
}
