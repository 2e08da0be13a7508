/*
 * Converts strings to Base64 ciphertext and back with two independent pairs of methods. The
 * TripleDES pair is keyed by the MD5 hash of the UTF-8 key, and the AES pair by the first 16 bytes
 * of the SHA-256 hash of the ASCII key. Both pairs use ECB with no IV, so the same text and key
 * always give the same output. Text must be decrypted by the pair that encrypted it, and each
 * method returns null when its guard fails.
 */
using System;
using System.Security.Cryptography;
using System.IO;
using System.Text;

namespace Utils
{
    public static class Crypt
    {
        public static string EncryptTripleDes(string value, string _key)
        {
            // Only the key is checked here. A null value reaches GetBytes and throws. An empty
            // value still encrypts to one padded 8-byte block, which is 12 Base64 characters.
            if (string.IsNullOrEmpty(_key) == false)
            {
                byte[] keyData = Encoding.UTF8.GetBytes(_key);
                byte[] stringData = Encoding.UTF8.GetBytes(value);
                var md5 = new MD5CryptoServiceProvider();
                // MD5 yields 16 bytes, which TripleDES accepts as a two-key key.
                var tripleDES = new TripleDESCryptoServiceProvider { Key = md5.ComputeHash(keyData), Mode = CipherMode.ECB };
                ICryptoTransform convertor = tripleDES.CreateEncryptor();
                byte[] resultData = convertor.TransformFinalBlock(stringData, 0, stringData.Length);
                tripleDES.Clear();
                return Convert.ToBase64String(resultData, 0, resultData.Length);
            }
            return null;
        }

        public static string DecryptTripleDes(string value, string _key)
        {
            // An empty value is rejected here, unlike in encryption, so encrypting an empty string
            // and then decrypting the result gives null rather than an empty string.
            if (string.IsNullOrEmpty(_key) == false && string.IsNullOrEmpty(value) == false)
            {
                byte[] keyData = Encoding.UTF8.GetBytes(_key);
                byte[] stringData = Convert.FromBase64String(value);
                var md5 = new MD5CryptoServiceProvider();
                var tripleDES = new TripleDESCryptoServiceProvider { Key = md5.ComputeHash(keyData), Mode = CipherMode.ECB };
                ICryptoTransform convertor = tripleDES.CreateDecryptor();
                byte[] resultData = convertor.TransformFinalBlock(stringData, 0, stringData.Length);
                tripleDES.Clear();
                return Encoding.UTF8.GetString(resultData);
            }
            return null;
        }


        public static string AESEncrypt(string data, string key)
        {
            if (string.IsNullOrEmpty(data) == false && string.IsNullOrEmpty(key) == false)
            {
                SHA256 sha = SHA256.Create();
                byte[] keyHash = sha.ComputeHash(Encoding.ASCII.GetBytes(key));
                // Only the first 16 of SHA-256's 32 bytes are kept, giving an AES-128 key. ASCII
                // encoding turns each non-ASCII character into '?', so keys that differ only in
                // those characters share an AES key.
                byte[] aesKey = new byte[16];
                Array.Copy(keyHash, aesKey, 16);
                Aes aes = Aes.Create();
                aes.Mode = CipherMode.ECB;
                aes.Key = aesKey;
                MemoryStream memoryStream = new MemoryStream();
                ICryptoTransform aesEncryptor = aes.CreateEncryptor();
                CryptoStream cryptoStream = new CryptoStream(memoryStream, aesEncryptor, CryptoStreamMode.Write);
                byte[] plainBytes = Encoding.UTF8.GetBytes(data);
                cryptoStream.Write(plainBytes, 0, plainBytes.Length);
                // FlushFinalBlock pads and writes the last block; without it the final partial
                // block would be missing from memoryStream.
                cryptoStream.FlushFinalBlock();
                byte[] cipherBytes = memoryStream.ToArray();
                memoryStream.Close();
                cryptoStream.Close();
                string cipherText = Convert.ToBase64String(cipherBytes, 0, cipherBytes.Length);
                return cipherText;
            }
            return null;
        }

        public static string AESDecrypt(string data, string key)
        {
            if (string.IsNullOrEmpty(data) == false && string.IsNullOrEmpty(key) == false)
            {
                SHA256 sha = SHA256.Create();
                byte[] keyHash = sha.ComputeHash(Encoding.ASCII.GetBytes(key));
                byte[] aesKey = new byte[16];
                Array.Copy(keyHash, aesKey, 16);
                Aes aes = Aes.Create();
                aes.Mode = CipherMode.ECB;
                aes.Key = aesKey;
                MemoryStream memoryStream = new MemoryStream();
                ICryptoTransform aesDecryptor = aes.CreateDecryptor();
                CryptoStream cryptoStream = new CryptoStream(memoryStream, aesDecryptor, CryptoStreamMode.Write);
                string plainText = String.Empty;
                // The finally block closes both streams, but there is no catch. Malformed Base64
                // or bad padding therefore still throws to the caller instead of returning the
                // empty default.
                try
                {
                    byte[] cipherBytes = Convert.FromBase64String(data);
                    cryptoStream.Write(cipherBytes, 0, cipherBytes.Length);
                    cryptoStream.FlushFinalBlock();
                    byte[] plainBytes = memoryStream.ToArray();
                    plainText = Encoding.UTF8.GetString(plainBytes, 0, plainBytes.Length);
                }
                finally
                {
                    memoryStream.Close();
                    cryptoStream.Close();
                }
                return plainText;
            }
            return null;
        }

    }
}
