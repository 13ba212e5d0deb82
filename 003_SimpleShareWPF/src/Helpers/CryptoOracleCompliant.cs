/*
 * Encrypts and decrypts strings with TripleDES, using a fixed IV and ANSI X9.23 padding, and
 * passes the ciphertext as uppercase hex text rather than Base64. The public methods take only
 * text and a key. The key is used as UTF-8 bytes, and the IV string is parsed as hex. Whatever
 * algorithm type is passed, the byte-level routines always create TripleDES.
 */
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace SimpleShareWPF.Helpers
{
    public class CryptoOracleCompliant
    {
        public static string TripleDESEncrypt(string pstrPlainText, string pstrKey)
        {
            // The 16-character IV string is parsed two hex digits per byte, giving the 8 bytes a
            // TripleDES IV needs. TripleDESDecrypt uses the same string, so text encrypted here
            // decrypts there.
            string pstrIV = "0123456789ABCDEF";
            return Encrypt(pstrPlainText,
                pstrKey, pstrIV, SymmetricAlgorithmType.TripleDES);
        }

        private static string Encrypt(string pstrPlainText, string pstrKey, string pstrIV, SymmetricAlgorithmType poAlgorithmType)
        {
            byte[] barrInput, barrKey, barrIV, abOutput;

            barrInput = Encoding.UTF8.GetBytes(pstrPlainText);
            barrKey = Encoding.UTF8.GetBytes(pstrKey);
            barrIV = CryptoHelper.GetBytesFromHexString(pstrIV);

            abOutput = Encrypt(barrInput, barrKey, barrIV, poAlgorithmType);
            return CryptoHelper.GetHexString(abOutput);
        }
        private static byte[] Encrypt(byte[] pabPlainData,
           byte[] pabKey, byte[] pabIV, SymmetricAlgorithmType poAlgorithmType)
        {
            SymmetricAlgorithm objScrypAlg;
            MemoryStream objMemStream = new MemoryStream();

            objScrypAlg = new TripleDESCryptoServiceProvider();
            // ANSI X9.23 fills the last block with zero bytes and ends it with the pad length. A
            // 5-byte input gets 00 00 03 appended, making 8 bytes, which is 16 hex characters. An
            // 8-byte input gets a full extra block ending in 08.
            objScrypAlg.Padding = PaddingMode.ANSIX923;

            CryptoStream objCryptStream = new CryptoStream(objMemStream,
                objScrypAlg.CreateEncryptor(pabKey, pabIV), CryptoStreamMode.Write);

            objCryptStream.Write(pabPlainData, 0, pabPlainData.Length);
            objCryptStream.FlushFinalBlock();
            // MemoryStream.ToArray still works after the stream has been closed, so closing the
            // CryptoStream first is safe.
            objCryptStream.Close();

            return objMemStream.ToArray();
        }

        public static string TripleDESDecrypt(string pstrEncryptedText,string pstrKey)
        {
            string pstrIV = "0123456789ABCDEF";
            return Decrypt(pstrEncryptedText,
                pstrKey, pstrIV, SymmetricAlgorithmType.TripleDES);
        }

        private static string Decrypt(string pstrEncryptedText,string pstrKey, string pstrIV, SymmetricAlgorithmType poAlgorithmType)
        {
            byte[] barrInput, barrKey, barrIV, abOutput;

            // The ciphertext must be hex. A pair that is not valid hex becomes a zero byte rather
            // than an error.
            barrInput = CryptoHelper.GetBytesFromHexString(pstrEncryptedText);
            barrKey = Encoding.UTF8.GetBytes(pstrKey);
            barrIV = CryptoHelper.GetBytesFromHexString(pstrIV);

            abOutput = Decrypt(barrInput, barrKey, barrIV, poAlgorithmType);
            return Encoding.UTF8.GetString(abOutput);
        }

        private static byte[] Decrypt(byte[] pabEncryptedData, byte[] pabKey, byte[] pabIV, SymmetricAlgorithmType poAlgorithmType)
        {
            SymmetricAlgorithm objScrypAlg;
            MemoryStream objMemStream = new MemoryStream(pabEncryptedData);

            objScrypAlg = new TripleDESCryptoServiceProvider();
            objScrypAlg.Padding = PaddingMode.ANSIX923;

            CryptoStream objCryptStream = new CryptoStream(objMemStream,
                objScrypAlg.CreateDecryptor(pabKey, pabIV), CryptoStreamMode.Read);
            // The plaintext is decoded as UTF-8 text by the reader and turned back into UTF-8
            // bytes, which the caller then decodes to a string again.
            StreamReader objStrReader = new StreamReader(objCryptStream);
            string strResult = objStrReader.ReadToEnd();
            return Encoding.UTF8.GetBytes(strResult);
        }
    }
}
