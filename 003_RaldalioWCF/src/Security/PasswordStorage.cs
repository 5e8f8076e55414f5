using System;
using System.Security.Cryptography;

namespace Raldalio.WCF.Security
{
    /// <summary>
    /// Salted PBKDF2 password hashes, stored as "iterations:salt:hash" (salt and hash in base64).
    /// </summary>
    public static class PasswordStorage
    {
        private const int Iterations = 64000;
        private const int SaltBytes = 24;
        private const int HashBytes = 24;

        public static string CreateHash(string password)
        {
            var salt = new byte[SaltBytes];
            using (var random = new RNGCryptoServiceProvider())
                random.GetBytes(salt);
            var hash = Derive(password, salt, Iterations, HashBytes);
            return Iterations + ":" + Convert.ToBase64String(salt) + ":" + Convert.ToBase64String(hash);
        }

        public static bool VerifyPassword(string password, string storedHash)
        {
            var parts = storedHash?.Split(':');
            if (password == null || parts == null || parts.Length != 3 || !int.TryParse(parts[0], out var iterations))
                return false;
            var salt = Convert.FromBase64String(parts[1]);
            var expected = Convert.FromBase64String(parts[2]);
            var actual = Derive(password, salt, iterations, expected.Length);
            // Compare every byte so the time taken does not tell how much matched.
            var difference = 0;
            for (var i = 0; i < expected.Length; i++)
                difference |= expected[i] ^ actual[i];
            return difference == 0;
        }

        private static byte[] Derive(string password, byte[] salt, int iterations, int length)
        {
            using (var pbkdf2 = new Rfc2898DeriveBytes(password, salt, iterations))
                return pbkdf2.GetBytes(length);
        }
    }
}
