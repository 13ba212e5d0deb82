/*
 * Supplies the shared pieces of the crypto classes: conversion between hex strings and byte
 * arrays, and factories that create a new symmetric or hash algorithm object for each enum value.
 * An enum value with no case gives null, and callers that use the result then fail with a
 * NullReferenceException.
 */
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Globalization;
namespace SimpleShareWPF.Helpers
{
    public class CryptoHelper
    {
        /// <summary>
        /// Converts text representation to raw data.
        /// </summary>
        /// <param name="pstrText"></param>
        /// <returns>Returns raw data</returns>
        public static byte[] GetBytesFromHexString(string pstrText)
        {
            // The output has one byte for every two characters, and a trailing odd character is
            // ignored. For example, "0A1F" gives {0x0A, 0x1F}, and "0A1" gives {0x0A}.
            byte[] barrBytes = new byte[pstrText.Length / 2];

            // A pair that fails to parse leaves its byte as 0, with no error. HexNumber also
            // allows surrounding whitespace, so " A" parses as 0x0A.
            for (int i = 0; i < barrBytes.Length; i++)
                byte.TryParse(pstrText.Substring(i * 2, 2),
                    NumberStyles.HexNumber, null, out barrBytes[i]);

            return barrBytes;
        }
        /// <summary>
        /// Converts raw data to text representation.
        /// </summary>
        /// <param name="pabBinaryData"></param>
        /// <returns>Returns a string of hex values regarding each byte
        /// of input data.</returns>
        public static string GetHexString(byte[] pabBinaryData)
        {
            StringBuilder sb = new StringBuilder();
            int iValue;
            int i;

            for (i = 0; i < pabBinaryData.Length; i++)
            {
                // Converting through a string and back yields the byte's own value. "X" then
                // formats it as uppercase hex, and PadLeft adds a leading zero where needed: 10
                // becomes "0A" and 255 becomes "FF". An empty array gives "".
                iValue = int.Parse(pabBinaryData[i].ToString());
                sb.Append(iValue.ToString("X").PadLeft(2, '0'));
            }
            return sb.ToString();
        }
        /// <summary>
        /// Factory method to create symmetric algorithm object
        /// </summary>
        /// <param name="poAlgorithmType"></param>
        /// <returns></returns>
        public static SymmetricAlgorithm GetSymmetricAlgorithmObject(
            SymmetricAlgorithmType poAlgorithmType)
        {
            SymmetricAlgorithm objOutput;
            // Each call creates a new instance, so no algorithm object or its state is shared
            // between callers.
            switch (poAlgorithmType)
            {
                case SymmetricAlgorithmType.RC2:
                    objOutput = new RC2CryptoServiceProvider();
                    break;
                case SymmetricAlgorithmType.Rijndael:
                    objOutput = new RijndaelManaged();
                    break;
                case SymmetricAlgorithmType.DES:
                    objOutput = new DESCryptoServiceProvider();
                    break;
                case SymmetricAlgorithmType.TripleDES:
                    objOutput = new TripleDESCryptoServiceProvider();
                    break;
                default:
                    // An unknown type gives null, and a caller then throws on CreateEncryptor or
                    // CreateDecryptor.
                    objOutput = null;
                    break;
            }
            return objOutput;
        }
        /// <summary>
        /// Factory method to create hash algorithm object
        /// </summary>
        /// <param name="poAlgorithmType"></param>
        /// <returns></returns>
        public static HashAlgorithm GetHashAlgorithmObject(
            HashAlgorithmType poAlgorithmType)
        {
            HashAlgorithm objOutput;
            switch (poAlgorithmType)
            {
                case HashAlgorithmType.CRC32:
                    // This is the project's own HashAlgorithm subclass; the other cases use
                    // framework classes.
                    objOutput = new CRC32();
                    break;
                case HashAlgorithmType.MD5:
                    objOutput = new MD5CryptoServiceProvider();
                    break;
                case HashAlgorithmType.SHA1:
                    objOutput = new SHA1Managed();
                    break;
                case HashAlgorithmType.SHA256:
                    objOutput = new SHA256Managed();
                    break;
                case HashAlgorithmType.SHA384:
                    objOutput = new SHA384Managed();
                    break;
                case HashAlgorithmType.SHA512:
                    objOutput = new SHA512Managed();
                    break;
                default:
                    objOutput = null;
                    break;
            }
            return objOutput;
        }
    }
}
