/*
 * Encrypts and decrypts strings with a password using AES-256 in CBC mode with PKCS7 padding, the
 * key derived by PBKDF2-SHA256 from the password and a fresh random salt. Both directions build
 * their cipher through InnerErzeugeAes, so the salt size, iteration count and key size must match
 * on both sides. The output layout of salt, then IV, then ciphertext, Base64-encoded, is exactly
 * what DecryptString slices apart by fixed offsets.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Ralvitix.LogikCS.Tools
{
    /// <summary>
    /// Sizes are in bytes. Changing any value makes existing ciphertexts unreadable, because
    /// DecryptString slices and derives the key with the same numbers.
    /// </summary>
    public static class Consts
    {
        public const int AESBlockByteSize = 16;
        public const int SaltByteSize = 16;
        public const int AESKeyByteSize = 32;
        public const int PasswortIterationen = 100000;
    }

    /// <summary>
    /// Verschlüsselung (v1) mit einem Passwort: AES-256-CBC, Schlüssel per PBKDF2 (SHA-256) aus dem Passwort,
    /// Ergebnis base64(Salt || IV || Chiffrat).
    /// </summary>
    public static class Encryption
    {
        public static string EncryptString(string klartext, string passwort)
        {
            // A new salt on each call means the same text and password give a different key and a
            // different output every time.
            byte[] salt = RandomNumberGenerator.GetBytes(Consts.SaltByteSize);
            using Aes aes = InnerErzeugeAes(passwort, salt);
            aes.GenerateIV();
            byte[] daten = Encoding.UTF8.GetBytes(klartext ?? string.Empty);
            byte[] chiffrat = aes.CreateEncryptor().TransformFinalBlock(daten, 0, daten.Length);

            // Example: a 5-byte text pads to 16 ciphertext bytes, giving 16 + 16 + 16 = 48 bytes
            // before Base64.
            byte[] ergebnis = new byte[salt.Length + aes.IV.Length + chiffrat.Length];
            Buffer.BlockCopy(salt, 0, ergebnis, 0, salt.Length);
            Buffer.BlockCopy(aes.IV, 0, ergebnis, salt.Length, aes.IV.Length);
            Buffer.BlockCopy(chiffrat, 0, ergebnis, salt.Length + aes.IV.Length, chiffrat.Length);
            return Convert.ToBase64String(ergebnis);
        }

        public static string DecryptString(string verschluesselt, string passwort)
        {
            byte[] daten = Convert.FromBase64String(verschluesselt);
            byte[] salt = daten[..Consts.SaltByteSize];
            using Aes aes = InnerErzeugeAes(passwort, salt);
            // The IV is bytes 16 to 31, right after the salt, and the ciphertext starts at byte
            // 32. Input shorter than 32 bytes makes this range slice throw.
            aes.IV = daten[Consts.SaltByteSize..(Consts.SaltByteSize + Consts.AESBlockByteSize)];
            int start = Consts.SaltByteSize + Consts.AESBlockByteSize;
            byte[] klartext = aes.CreateDecryptor().TransformFinalBlock(daten, start, daten.Length - start);
            return Encoding.UTF8.GetString(klartext);
        }

        private static Aes InnerErzeugeAes(string passwort, byte[] salt)
        {
            Aes aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            aes.Key = Rfc2898DeriveBytes.Pbkdf2(passwort, salt, Consts.PasswortIterationen, HashAlgorithmName.SHA256, Consts.AESKeyByteSize);
            return aes;
        }
    }
}
