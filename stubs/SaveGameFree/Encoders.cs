// Stands in for Save Game Free's encoder: AES with a key derived from the password, Base64 text out.
using System;
using System.Security.Cryptography;
using System.Text;

namespace BayatGames.SaveGameFree.Encoders
{
    public interface ISaveGameEncoder
    {
        string Encode(string input, string password);
        string Decode(string input, string password);
    }

    public class SaveGameSimpleEncoder : ISaveGameEncoder
    {
        // Salt and IV are written in front of the cipher text.
        public string Encode(string input, string password)
        {
            byte[] salt = RandomNumberGenerator.GetBytes(16);
            using (Aes aes = Aes.Create())
            {
                aes.Key = Key(password, salt);
                byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(input), aes.IV);
                byte[] all = new byte[32 + cipher.Length];
                salt.CopyTo(all, 0);
                aes.IV.CopyTo(all, 16);
                cipher.CopyTo(all, 32);
                return Convert.ToBase64String(all);
            }
        }

        public string Decode(string input, string password)
        {
            byte[] all = Convert.FromBase64String(input);
            using (Aes aes = Aes.Create())
            {
                aes.Key = Key(password, all.AsSpan(0, 16).ToArray());
                return Encoding.UTF8.GetString(aes.DecryptCbc(all.AsSpan(32).ToArray(), all.AsSpan(16, 16).ToArray()));
            }
        }

        static byte[] Key(string password, byte[] salt)
        {
            return Rfc2898DeriveBytes.Pbkdf2(password ?? "", salt, 10000, HashAlgorithmName.SHA256, 32);
        }
    }
}
