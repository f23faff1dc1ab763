/*
 * Encrypts UTF-8 text with DES through a CryptoStream and returns Base64; Decrypt reverses this.
 * DES requires an 8-byte key and IV. The decrypt buffer is sized to the ciphertext, which padding
 * makes at least as long as the plaintext. Unfilled bytes stay zero and are trimmed, which also
 * removes any genuine trailing NUL characters.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public static class DESEncryption
{
    public static string Encrypt(string plainText, byte[] key, byte[] iv)
    {
        byte[] plainBytes = Encoding.UTF8.GetBytes(plainText);
        var algorithm = new DESCryptoServiceProvider();
        var encryptor = algorithm.CreateEncryptor(key, iv);

        using (var msEncrypt = new MemoryStream())
        {
            using (var csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
            {
                csEncrypt.Write(plainBytes, 0, plainBytes.Length);
                // FlushFinalBlock writes the padded last block before the stream is read back.
                csEncrypt.FlushFinalBlock();

                var encrypted = msEncrypt.ToArray();
                return Convert.ToBase64String(encrypted);
            }
        }
    }

    public static string Decrypt(string cipherText, byte[] key, byte[] iv)
    {
        var encryptedBytes = Convert.FromBase64String(cipherText);
        var algorithm = new DESCryptoServiceProvider();
        var decryptor = algorithm.CreateDecryptor(key, iv);

        using (var msDecrypt = new MemoryStream(encryptedBytes))
        {
            using (var csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
            {
                var plain = new byte[encryptedBytes.Length];
                // Passing false returns at end of stream instead of throwing when fewer bytes
                // arrive.
                csDecrypt.ReadAtLeast(plain, plain.Length, false);
                return Encoding.UTF8.GetString(plain).Trim("\0".ToCharArray());
            }
        }
    }
}
