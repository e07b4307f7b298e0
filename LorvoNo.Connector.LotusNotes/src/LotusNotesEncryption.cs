/*
 * Encrypts and decrypts with Triple DES, using a key and IV taken from ASCII strings at
 * construction. Each call creates a fresh provider with the stored key and IV, so the object holds
 * no cipher state between calls. Encrypt returns raw bytes, while Decrypt(string) expects those
 * bytes Base64-encoded. Decrypt(byte[]) decodes the plaintext as UTF-8, and DecryptData returns it
 * undecoded.
 */
using System;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Text;


namespace LorvoNo.Connector.Lotus.Notes
{
    public class LotusNotesEncryption
    {
        public byte[] EncryptionKey { get; set; }
        public byte[] IV { get; set; }

        public LotusNotesEncryption(string encryptionKey, string IV)
        {
            // Param check for null
            if (string.IsNullOrEmpty(encryptionKey))
                throw new ArgumentNullException("'encryptionKey' parameter cannot be null.", "encryptionKey");

            // Param check
            if (string.IsNullOrEmpty(IV))
                throw new ArgumentException("'IV' parameter cannot be null or empty.", "IV");

            // ASCII encoding maps each non-ASCII character to one '?' byte, so the byte count
            // always equals the character count.
            EncryptionKey = Encoding.ASCII.GetBytes(encryptionKey);
            // Trace.Assert reports a failed check but does not throw, so a wrong key length
            // surfaces only when des.Key is assigned and the provider rejects it.
            Trace.Assert(EncryptionKey.Length == 24, "Encryption key must be exactly 24 characters of ASCII text (24 bytes)");

            this.IV = Encoding.ASCII.GetBytes(IV);
            // IV here is the string parameter, not the property; its length matches the byte count
            // because of the ASCII mapping above.
            Trace.Assert(IV.Length == 8, "Init. vector must be exactly 8 characters of ASCII text (8 bytes)");
        }

        public byte[] Encrypt(string textToEncrypt)
        {
            TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider();

            // The provider's default mode and padding apply, and they must match on the decrypting
            // side for round trips to work.
            des.Key = EncryptionKey;
            des.IV = this.IV;

            // Padding rounds the output up to a multiple of 8 bytes: 5 input bytes give 8, and 8
            // input bytes give 16 because a full padding block is added.
            byte[] inputBytes = new UTF8Encoding(false).GetBytes(textToEncrypt);
            byte[] encrypted = des.CreateEncryptor().TransformFinalBlock(
                inputBytes, 0, inputBytes.Length);

            return encrypted;
        }

        public string Decrypt(string textToDecrypt)
        {

            // Input that is not valid Base64 throws FormatException before any decryption is
            // attempted.
            byte[] decodedText = Convert.FromBase64String(textToDecrypt);

            TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider();

            des.Key = EncryptionKey;
            des.IV = this.IV;

            // A key, IV or ciphertext that does not match what was used to encrypt normally fails
            // the padding check here and throws CryptographicException.
            byte[] decrypted = des.CreateDecryptor().TransformFinalBlock(
                decodedText, 0, decodedText.Length);

            string unencryptedText = new UTF8Encoding().GetString(decrypted);

            return unencryptedText;
        }

        public string Decrypt(byte[] dataToDecrypt)
        {

            var des = new TripleDESCryptoServiceProvider();

            des.Key = EncryptionKey;
            des.IV = IV;

            byte[] decrypted = des.CreateDecryptor().TransformFinalBlock(
                dataToDecrypt, 0, dataToDecrypt.Length);

            string unencryptedText = new UTF8Encoding().GetString(decrypted);

            return unencryptedText;
        }

        /// <summary>
        /// Returns the decrypted bytes without text decoding, for payloads that are not UTF-8 text.
        /// </summary>
        public byte[] DecryptData(byte[] dataToDecrypt)
        {

            var des = new TripleDESCryptoServiceProvider();

            des.Key = EncryptionKey;
            des.IV = IV;
            
            return des.CreateDecryptor().TransformFinalBlock(
                dataToDecrypt, 0, dataToDecrypt.Length);
        }
    }
}
