/*
 * Encrypts and decrypts strings and files with symmetric ciphers, and hashes strings and files.
 * Each public method is a thin wrapper for one algorithm that forwards to a shared private routine
 * together with an algorithm type. That routine gets a new algorithm object from CryptoHelper and
 * uses the UTF-8 bytes of the key and IV strings. Their byte lengths must therefore suit the
 * cipher (TripleDES takes a 16- or 24-byte key and an 8-byte IV), or creating the encryptor or
 * decryptor throws. Encrypted text and hashes come back as Base64. Exceptions reach the caller,
 * except in the two TripleDESDecrypt overloads and the stream TripleDESEncryptFile, which catch
 * them.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Security.Cryptography;

namespace SimpleShareWPF.Helpers
{
    public class Crypto
    {
        public static string DESEncrypt(string pstrPlainText,
            string pstrKey, string pstrIV)
        {
            return Encrypt(pstrPlainText,
                pstrKey, pstrIV, SymmetricAlgorithmType.DES);
        }

        public static string TripleDESEncrypt(string pstrPlainText,
            string pstrKey, string pstrIV)
        {
            // Empty text returns "" without touching the cipher. Null input throws here, because
            // Length is read before anything else.
            if (pstrPlainText.Length > 0)
            {
                return Encrypt(pstrPlainText,
                    pstrKey, pstrIV, SymmetricAlgorithmType.TripleDES);
            }
            else
            {
                return "";
            }
        }

        public static string RC2Encrypt(string pstrPlainText,
            string pstrKey, string pstrIV)
        {
            return Encrypt(pstrPlainText,
                pstrKey, pstrIV, SymmetricAlgorithmType.RC2);
        }

        public static string RijndaelEncrypt(string pstrPlainText,
            string pstrKey, string pstrIV)
        {
            return Encrypt(pstrPlainText,
                pstrKey, pstrIV, SymmetricAlgorithmType.Rijndael);
        }

        private static string Encrypt(string pstrPlainText,
            string pstrKey, string pstrIV,
            SymmetricAlgorithmType poAlgorithmType)
        {
            byte[] barrInput, barrKey, barrIV;
            SymmetricAlgorithm objScrypAlg = null;

            // Key and IV bytes are the raw UTF-8 bytes of the strings, with no hashing or hex
            // parsing. For example, a 24-character ASCII key gives a 24-byte TripleDES key.
            barrInput = Encoding.UTF8.GetBytes(pstrPlainText);
            barrKey = Encoding.UTF8.GetBytes(pstrKey);
            barrIV = Encoding.UTF8.GetBytes(pstrIV);

            objScrypAlg = CryptoHelper.GetSymmetricAlgorithmObject(poAlgorithmType);

            MemoryStream objMemStream = new MemoryStream();
            // The encryptor writes ciphertext into the in-memory buffer as plaintext is written to
            // the CryptoStream.
            CryptoStream objCryptStream = new CryptoStream(objMemStream,
                objScrypAlg.CreateEncryptor(barrKey, barrIV), CryptoStreamMode.Write);
            objCryptStream.Write(barrInput, 0, barrInput.Length);
            // FlushFinalBlock pads and writes the last block; without it, the buffer would be
            // missing its final block. With the default PKCS7 padding, 5 UTF-8 bytes under
            // TripleDES become 8 bytes, which is 12 Base64 characters. An 8-byte input gains a
            // whole padding block and becomes 16 bytes, which is 24 characters.
            objCryptStream.FlushFinalBlock();

            return Convert.ToBase64String(objMemStream.ToArray());
        }

        public static string DESDecrypt(string pstrEncryptedText,
            string pstrKey, string pstrIV)
        {
            return Decrypt(pstrEncryptedText,
                pstrKey, pstrIV, SymmetricAlgorithmType.DES);
        }

        public static string TripleDESDecrypt(string pstrEncryptedText,
            string pstrKey, string pstrIV)
        {
            try
            {
                // Empty text returns "" directly, because it would not decrypt.
                if (pstrEncryptedText.Length > 0)
                {
                    return Decrypt(pstrEncryptedText,
                        pstrKey, pstrIV, SymmetricAlgorithmType.TripleDES);
                }
                else
                {
                    return "";
                }
            }
            catch
            {
                // Data is not encodedString for Encryption, return same string Itself ... Un-Encode ...
                return pstrEncryptedText;
            }
        }
        /// <summary>
        /// Decrypts StreamData
        /// </summary>
        /// <param name="stream">StreamWithEncodedData</param>
        /// <returns></returns>
        public static string TripleDESDecrypt(Stream stream)
        {
            // The whole stream is read as text from its current position, with no rewind, and
            // decrypted with the application's key and IV. The string overload catches its own
            // errors, so a thrown exception can only come from reading or from fetching the key
            // and IV. In the latter case, result still holds the undecrypted text.
            String result = String.Empty;
            StreamReader sr = null;

            try
            {
                sr = new StreamReader(stream);
                result = sr.ReadToEnd();
                result = TripleDESDecrypt(result, Utilityhelper.GetCryptoKey(), Utilityhelper.GetCryptoIV());
            }
            catch
            {
                // do nothing
            }
            finally
            {
                // Closing the reader also closes the caller's stream.
                if (sr != null)
                    sr.Close();
            }
            return result;
        }

        public static string RC2Decrypt(string pstrEncryptedText,
            string pstrKey, string pstrIV)
        {
            return Decrypt(pstrEncryptedText,
                pstrKey, pstrIV, SymmetricAlgorithmType.RC2);
        }

        public static string RijndaelDecrypt(string pstrEncryptedText,
            string pstrKey, string pstrIV)
        {
            return Decrypt(pstrEncryptedText,
                pstrKey, pstrIV, SymmetricAlgorithmType.Rijndael);
        }

        /// <summary>
        /// </summary>
        /// <param name="pstrEncryptedText">Encrypted input Text</param>
        /// <param name="pstrKey">Crypto Key</param>
        /// <param name="pstrIV">Crypto IV</param>
        /// <param name="poAlgorithmType"></param>
        /// <returns></returns>
        public static string Decrypt(string pstrEncryptedText,
            string pstrKey, string pstrIV,
            SymmetricAlgorithmType poAlgorithmType)
        {
            byte[] barrInput, barrKey, barrIV;
            SymmetricAlgorithm objScrypAlg = null;

            // The input must be Base64, because Encrypt produces Base64; anything else throws
            // FormatException here.
            barrInput = Convert.FromBase64String(pstrEncryptedText);
            barrKey = Encoding.UTF8.GetBytes(pstrKey);
            barrIV = Encoding.UTF8.GetBytes(pstrIV);

            objScrypAlg = CryptoHelper.GetSymmetricAlgorithmObject(poAlgorithmType);

            MemoryStream objMemStream = new MemoryStream(barrInput);
            CryptoStream objCryptStream = new CryptoStream(objMemStream,
                objScrypAlg.CreateDecryptor(barrKey, barrIV), CryptoStreamMode.Read);
            // The reader decodes the decrypted bytes as UTF-8 by default. A wrong key or IV
            // usually shows up as a CryptographicException while the padding is checked at the end
            // of the read.
            StreamReader objStrReader = new StreamReader(objCryptStream);
            string strResult = objStrReader.ReadToEnd();
            return strResult;
        }

        public static bool DESEncryptFile(string pstrInputFile,
            string pstrOutputFile, string pstrKey, string pstrIV)
        {
            return EncryptFile(pstrInputFile, pstrOutputFile,
                pstrKey, pstrIV, SymmetricAlgorithmType.DES);
        }

        public static bool TripleDESEncryptFile(string pstrInputFile,
            string pstrOutputFile, string pstrKey, string pstrIV)
        {
            return EncryptFile(pstrInputFile, pstrOutputFile,
            pstrKey, pstrIV, SymmetricAlgorithmType.TripleDES);
        }
        /// <summary>
        /// Encrypts StreamData
        /// </summary>
        /// <param name="stream">StreamWithDataToEncrypt</param>
        /// <returns></returns>
        public static string TripleDESEncryptFile(Stream stream)
        {
            String result = String.Empty;
            StreamReader sr = null;

            try
            {
                // Despite the name, this encrypts the stream's text and returns it as a Base64
                // string rather than writing a file. The stream is rewound first, so a stream that
                // cannot seek throws, and the method returns an empty string.
                stream.Position = 0;
                sr = new StreamReader(stream);
                result = sr.ReadToEnd();
                // An empty stream gives "", because TripleDESEncrypt returns empty text unchanged.
                result = TripleDESEncrypt(result, Utilityhelper.GetCryptoKey(), Utilityhelper.GetCryptoIV());
            }
            catch
            {
                // return an empty result
                result = String.Empty;
            }
            finally
            {
                if (sr != null)
                    sr.Close();
            }
            return result;
        }

        public static bool RC2EncryptFile(string pstrInputFile,
            string pstrOutputFile, string pstrKey, string pstrIV)
        {
            return EncryptFile(pstrInputFile, pstrOutputFile,
            pstrKey, pstrIV, SymmetricAlgorithmType.RC2);
        }

        public static bool RijndaelEncryptFile(string pstrInputFile,
            string pstrOutputFile, string pstrKey, string pstrIV)
        {
            return EncryptFile(pstrInputFile, pstrOutputFile,
            pstrKey, pstrIV, SymmetricAlgorithmType.Rijndael);
        }

        private static bool EncryptFile(string pstrInputFile,
            string pstrOutputFile, string pstrKey, string pstrIV,
            SymmetricAlgorithmType poAlgorithmType)
        {
            byte[] barrKey, barrIV;
            int iBytesRead;
            // Input is copied through a 255-byte buffer, so a 600-byte file is read in chunks of
            // 255, 255 and 90 bytes.
            byte[] barrData = new byte[255];

            barrKey = Encoding.UTF8.GetBytes(pstrKey);
            barrIV = Encoding.UTF8.GetBytes(pstrIV);

            FileStream objInFile = new FileStream(pstrInputFile,
                FileMode.Open, FileAccess.Read);
            FileStream objOutFile = new FileStream(pstrOutputFile,
                FileMode.OpenOrCreate, FileAccess.Write);
            // OpenOrCreate does not shorten an existing file. Setting the length to zero stops old
            // bytes from remaining past the new ciphertext.
            objOutFile.SetLength(0);

            SymmetricAlgorithm objScrypAlg =
                CryptoHelper.GetSymmetricAlgorithmObject(poAlgorithmType);

            CryptoStream objCryptStream = new CryptoStream(objOutFile,
                objScrypAlg.CreateEncryptor(barrKey, barrIV), CryptoStreamMode.Write);
            // The loop runs until the read position reaches the length taken from the file. Each
            // pass writes only the bytes actually read.
            while (objInFile.Position < objInFile.Length)
            {
                iBytesRead = objInFile.Read(barrData, 0, 255);
                objCryptStream.Write(barrData, 0, iBytesRead);
            }
            objCryptStream.Flush();
            // Flush alone does not write the padded final block; Close does. Closing the
            // CryptoStream also closes objOutFile, so the later Close on it has no further effect.
            objCryptStream.Close();
            objInFile.Close();
            objOutFile.Close();
            // True is the only value returned; failures such as a missing input file surface as
            // exceptions.
            return true;
        }

        public static bool DESDecryptFile(string pstrInputFile,
            string pstrOutputFile, string pstrKey, string pstrIV)
        {
            return DecryptFile(pstrInputFile, pstrOutputFile,
                pstrKey, pstrIV, SymmetricAlgorithmType.DES);
        }

        public static bool TripleDESDecryptFile(string pstrInputFile,
            string pstrOutputFile, string pstrKey, string pstrIV)
        {
            return DecryptFile(pstrInputFile, pstrOutputFile,
            pstrKey, pstrIV, SymmetricAlgorithmType.TripleDES);
        }

        public static bool RC2DecryptFile(string pstrInputFile,
            string pstrOutputFile, string pstrKey, string pstrIV)
        {
            return DecryptFile(pstrInputFile, pstrOutputFile,
            pstrKey, pstrIV, SymmetricAlgorithmType.RC2);
        }

        public static bool RijndaelDecryptFile(string pstrInputFile,
            string pstrOutputFile, string pstrKey, string pstrIV)
        {
            return DecryptFile(pstrInputFile, pstrOutputFile,
            pstrKey, pstrIV, SymmetricAlgorithmType.Rijndael);
        }

        private static bool DecryptFile(string pstrInputFile,
            string pstrOutputFile, string pstrKey, string pstrIV,
            SymmetricAlgorithmType poAlgorithmType)
        {
            byte[] barrKey, barrIV;

            barrKey = Encoding.UTF8.GetBytes(pstrKey);
            barrIV = Encoding.UTF8.GetBytes(pstrIV);

            FileStream objInFile = new FileStream(pstrInputFile,
                FileMode.Open, FileAccess.Read);
            FileStream objOutFile = new FileStream(pstrOutputFile,
                FileMode.OpenOrCreate, FileAccess.Write);
            objOutFile.SetLength(0);

            SymmetricAlgorithm objScrypAlg =
                CryptoHelper.GetSymmetricAlgorithmObject(poAlgorithmType);

            // In read mode, the CryptoStream decrypts bytes as they are pulled from the input
            // file.
            CryptoStream objCryptStream = new CryptoStream(objInFile,
                objScrypAlg.CreateDecryptor(barrKey, barrIV), CryptoStreamMode.Read);
            // CopyTo writes the plaintext with the padding stripped. A wrong key or corrupt input
            // usually throws when the final block is reached, after earlier blocks have already
            // been written to the output file.
            objCryptStream.CopyTo(objOutFile);
            objCryptStream.Close();
            objInFile.Close();
            objOutFile.Close();
            return true;
        }

        public static string CRC32_GetHashValue(string pstrPlainText)
        {
            return GetHashValueFromText(pstrPlainText, HashAlgorithmType.CRC32);
        }

        public static string MD5_GetHashValue(string pstrPlainText)
        {
            return GetHashValueFromText(pstrPlainText, HashAlgorithmType.MD5);
        }

        public static string SHA1_GetHashValue(string pstrPlainText)
        {
            return GetHashValueFromText(pstrPlainText, HashAlgorithmType.SHA1);
        }

        public static string SHA256_GetHashValue(string pstrPlainText)
        {
            return GetHashValueFromText(pstrPlainText, HashAlgorithmType.SHA256);
        }

        public static string SHA384_GetHashValue(string pstrPlainText)
        {
            return GetHashValueFromText(pstrPlainText, HashAlgorithmType.SHA384);
        }

        public static string SHA512_GetHashValue(string pstrPlainText)
        {
            return GetHashValueFromText(pstrPlainText, HashAlgorithmType.SHA512);
        }

        private static string GetHashValueFromText(string pstrPlainText,
            HashAlgorithmType poAlgorithmType)
        {
            byte[] barrInput, barrHash;

            // The text is hashed as UTF-8 bytes, so the same text always gives the same hash for a
            // given algorithm.
            barrInput = Encoding.UTF8.GetBytes(pstrPlainText);
            barrHash = GetHashValue(barrInput, poAlgorithmType);

            // Base64 sets the output length: an MD5 hash of 16 bytes gives 24 characters, SHA1's
            // 20 bytes give 28, and SHA256's 32 bytes give 44.
            return Convert.ToBase64String(barrHash);
        }

        private static byte[] GetHashValue(byte[] pabPlainData,
            HashAlgorithmType poAlgorithmType)
        {
            HashAlgorithm objHashAlg;
            byte[] abOutput;

            objHashAlg = CryptoHelper.GetHashAlgorithmObject(poAlgorithmType);
            abOutput = objHashAlg.ComputeHash(pabPlainData);

            return abOutput;
        }

        public static string CRC32_GetHashValueFromFile(string pstrFileName)
        {
            return GetHashValueFromFile(pstrFileName, HashAlgorithmType.CRC32);
        }

        public static string MD5_GetHashValueFromFile(string pstrFileName)
        {
            return GetHashValueFromFile(pstrFileName, HashAlgorithmType.MD5);
        }

        public static string SHA1_GetHashValueFromFile(string pstrFileName)
        {
            return GetHashValueFromFile(pstrFileName, HashAlgorithmType.SHA1);
        }

        public static string SHA256_GetHashValueFromFile(string pstrFileName)
        {
            return GetHashValueFromFile(pstrFileName, HashAlgorithmType.SHA256);
        }

        public static string SHA384_GetHashValueFromFile(string pstrFileName)
        {
            return GetHashValueFromFile(pstrFileName, HashAlgorithmType.SHA384);
        }

        public static string SHA512_GetHashValueFromFile(string pstrFileName)
        {
            return GetHashValueFromFile(pstrFileName, HashAlgorithmType.SHA512);
        }

        private static string GetHashValueFromFile(string pstrFileName,
            HashAlgorithmType poAlgorithmType)
        {
            byte[] abOutput;
            // FileShare.Read lets other readers open the file while it is hashed, and the using
            // block closes it afterwards.
            using (FileStream fs = new FileStream(pstrFileName,
                FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                abOutput = GetHashValue(fs, poAlgorithmType);
            }

            return Convert.ToBase64String(abOutput);
        }

        private static byte[] GetHashValue(FileStream poFileStream,
            HashAlgorithmType poAlgorithmType)
        {
            HashAlgorithm objHashAlg;

            objHashAlg = CryptoHelper.GetHashAlgorithmObject(poAlgorithmType);
            // ComputeHash reads from the stream's current position to its end. A stream that has
            // just been opened covers the whole file.
            byte[] abOutput = objHashAlg.ComputeHash(poFileStream);

            return abOutput;
        }
    }
}
