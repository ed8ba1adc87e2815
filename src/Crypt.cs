/*
 * Encrypts UTF-8 text with TripleDES under a key derived from the secret and a fresh random salt
 * per message, and decrypts such messages. Encrypt zero-fills the text, encrypts it and prefixes a
 * salt-length byte and the salt; Decrypt reads that prefix, rederives the same key and trims
 * trailing zero bytes. The IV is computed once per instance from the secret, so both sides need a
 * Crypt built from the same secret.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace LanraZo.Util
{
    public class Crypt
    {
        private string SSecret;
        private byte[] BSecret;
        /// <summary>
        /// SHA-1 hash of the secret's ASCII bytes; every message from this instance uses this same
        /// IV.
        /// </summary>
        private byte[] BIV;
        private RandomNumberGenerator Rng;

        public Crypt(string secret)
        {
            if (secret == null) throw new ArgumentNullException("secret");
            if (secret.Length == 0) throw new ArgumentException("Empty secret string", "secret");

            SSecret = secret;

            SHA1CryptoServiceProvider c = new SHA1CryptoServiceProvider();
            ASCIIEncoding encoding = new ASCIIEncoding();

            BSecret = encoding.GetBytes(secret);
            BIV = c.ComputeHash(BSecret);

            Rng = RandomNumberGenerator.Create();
        }

        public string EncryptToBase64(string clearText)
        {
            if (clearText == null) throw new ArgumentNullException("clearText");
            if (clearText.Length == 0) throw new ArgumentException("Cleartext is zero length", "clearText");

            return Convert.ToBase64String(Encrypt(clearText));
        }

        public string DecryptFromBase64(string cipherText)
        {
            if (cipherText == null) throw new ArgumentNullException("cipherText");
            if (cipherText.Length == 0) throw new ArgumentException("Ciphertext is zero length", "cipherText");

            return Decrypt(Convert.FromBase64String(cipherText));
        }

        public byte[] Encrypt(string clearText)
        {
            if (clearText == null) throw new ArgumentNullException("clearText");
            if (clearText.Length == 0) throw new ArgumentException("Cleartext is zero length", "clearText");

             byte[] clearBytes;
            int buffLen;
            byte[] newClearBytes;
            UTF8Encoding encoding = new UTF8Encoding();
            TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider();
            MemoryStream cipherStream = new MemoryStream();
            byte[] key = new byte[16];
            byte[] salt;
            salt = CreateSaltAndKey(key);
            CryptoStream cs = new CryptoStream(cipherStream, des.CreateEncryptor(key, BIV), CryptoStreamMode.Write);
           
            clearBytes = encoding.GetBytes(clearText);
            // des.BlockSize counts bits (64), so the length is rounded up to a multiple of 64
            // bytes: for 10 bytes, floor(73/64)=1, times 64 is 64, giving 54 extra zero bytes that
            // Decrypt later strips.
            buffLen = (int)(Math.Floor((decimal)(clearBytes.Length + (des.BlockSize - 1)) / (decimal)des.BlockSize) * (des.BlockSize)) - clearBytes.Length;

            newClearBytes = new byte[clearBytes.Length + buffLen];
           
            Array.Copy(clearBytes, 0, newClearBytes, 0, clearBytes.Length);

            cs.Write(newClearBytes,0,newClearBytes.Length);
            cs.FlushFinalBlock();

            //Position
            int Pos = (int)cipherStream.Position;

            // Layout is one length byte, then the salt, then the ciphertext; the salt is at most
            // 27 bytes, so its length fits in that byte.
            byte[] msgText = new byte[1 + salt.Length + Pos];
            msgText[0] = (byte)salt.Length;
            salt.CopyTo(msgText,1);

            cipherStream.ToArray().CopyTo(msgText, 1 + salt.Length);

            cs.Close();
            return msgText;
            
        }

        public string Decrypt(byte[] cipherText)
        {

            if (cipherText == null) throw new ArgumentNullException("cipherText");
            if (cipherText.Length == 0) throw new ArgumentException("Empty cipher text", "cipherText");

             int saltLen;
            byte[] salt;
            string retString;
            int i;
            UTF8Encoding encoding = new UTF8Encoding();
            TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider();
            MemoryStream cipherStream = new MemoryStream();
            
            // Reads back the prefix Encrypt wrote; the key is rederived from this instance's
            // secret and the embedded salt.
            saltLen = cipherText[0];
            salt = new byte[saltLen];
            Array.Copy(cipherText, 1, salt, 0, saltLen);
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(SSecret, salt);


            CryptoStream cs = new CryptoStream(cipherStream, des.CreateDecryptor(pdb.GetBytes(16), BIV), CryptoStreamMode.Write);
            
            cs.Write(cipherText, saltLen + 1, cipherText.Length - saltLen - 1);

            //Determine buffer padding
            i = 1;
            // Walks back from the last byte while bytes are zero; ReadByte advances Position, so
            // when a nonzero byte at index k stops the loop, Position is k+1 and bytes 0..k are
            // decoded.
            do {
                cipherStream.Position = cipherStream.Length - i;
                i = i + 1;
            } while (cipherStream.ReadByte() == 0);

            retString = encoding.GetString(cipherStream.GetBuffer(), 0, Convert.ToInt32(cipherStream.Position));

            cs.Close();
            return retString;
        }

     

        private byte[] CreateSaltAndKey(byte[] key)
        {
           
            StringBuilder sb = new StringBuilder(10);
            ASCIIEncoding aenc = new ASCIIEncoding();
            byte[] buffa = aenc.GetBytes("a");
           

            // Gives 5 to 9 parts; each part is the decimal text of 97 plus 1..25, so "98" to
            // "122", making the salt 10 to 27 ASCII digits.
            int Upbound = NextRandom(5, 10);
           
            for (int i = 1; i <= Upbound; i++) {
                sb.Append(Convert.ToString(buffa[0] + NextRandom(1, 26)));
             }

            byte[] salt = aenc.GetBytes(sb.ToString());
           
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(SSecret,salt);

            // Fills the caller's 16-byte array in place; the returned salt lets Decrypt repeat
            // this derivation.
            pdb.GetBytes(16).CopyTo(key, 0);
            return salt;

        }

        private int NextRandom(int minValue, int maxValue)
        {
            byte[] buff = new byte[4];
            Rng.GetBytes(buff);
            uint value = BitConverter.ToUInt32(buff, 0);
            // Result lies in [minValue, maxValue - 1]: NextRandom(5, 10) gives 5 to 9.
            return minValue + (int)(value % (uint)(maxValue - minValue));
        }

    }
}
