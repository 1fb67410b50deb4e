/*
 * Encrypts strings with TripleDES into Base64 text and decrypts that text back. Both methods
 * derive key bytes the same way: either the MD5 hash of the key's UTF-8 bytes or those raw bytes.
 * They then run ECB mode with PKCS7 padding, so Decrypt only works with the key and useHashing
 * flag that Encrypt used. Any failure in either method surfaces as an EncryptionException.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.Reflection;
using Md5_Exceptions;

namespace Md5_Crypto
{
    public class MD5Crypt
    {
        /// <summary>
        /// Read once from the process environment when the class is initialized; it is null if the
        /// variable is not set.
        /// </summary>
        public static readonly string DATA_ENCRYPTION_KEY = Environment.GetEnvironmentVariable("DATA_ENCRYPTION_KEY");

        public MD5Crypt()
        {

        }

        /// <summary>
        /// With ECB there is no IV, so the same text and key always give the same Base64 output.
        /// </summary>
        public static string Encrypt(string toEncrypt, string securityKey, bool useHashing)
        {
            string returnValue = string.Empty;

            try
            {
                byte[] keyArray;
                // A null toEncrypt throws here, before anything else, and is reported as an
                // EncryptionException.
                byte[] toEncryptArray = UTF8Encoding.UTF8.GetBytes(toEncrypt);

                #region Validation Check
                #region -> Validation Check for Data To Encrypt 
                ValidateInput(toEncrypt);
                #endregion

                #region -> Validation Check for security key
                ValidateInput(securityKey);
                #endregion
                #endregion

                // If hashing use get hashcode regards to your key
                if (useHashing)
                {
                    MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
                    // MD5 always yields 16 bytes, which TripleDES takes as a key, so key strings
                    // of any length fit this branch.
                    keyArray = hashmd5.ComputeHash(UTF8Encoding.UTF8.GetBytes(securityKey));
                    //Always release the resources and flush data
                    // of the Cryptographic service provide. Best Practice
                    hashmd5.Clear();
                }
                else
                    keyArray = UTF8Encoding.UTF8.GetBytes(securityKey);

                // Without hashing, the key's UTF-8 bytes must be 16 or 24 long; "abc" gives 3
                // bytes, so setting Key throws and the catch reports EncryptionFailure.
                TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();

                // set the secret key for the tripleDES algoirthm
                tdes.Key = keyArray;
                // mode of operation. there are other 4 modes. 
                //We choose ECB(Electronic code Book)

                tdes.Mode = CipherMode.ECB;
                // padding mode(if any extra byte added)		
                tdes.Padding = PaddingMode.PKCS7;

                // PKCS7 pads to the 8-byte block: a 5-byte input gives 8 bytes of ciphertext (12
                // Base64 characters), while an 8-byte input gains a whole padding block, giving 16
                // bytes (24 characters).
                ICryptoTransform cTransform = tdes.CreateEncryptor();
                //transform the specified region of bytes array to resultArray
                byte[] resultArray =
                  cTransform.TransformFinalBlock(toEncryptArray, 0,
                  toEncryptArray.Length);
                //Release resources held by TripleDes Encryptor
                tdes.Clear();

                //Return the encrypted data into unreadable string format
                returnValue = Convert.ToBase64String(resultArray, 0, resultArray.Length);
            }
            catch (Exception ex)
            {
                // The original exception is kept as the inner exception, along with the failing
                // method.
                throw new EncryptionException(EncryptionException.Code.EncryptionFailure, ex, MethodInfo.GetCurrentMethod());
            }
            return returnValue;
        }

        public static string Decrypt(string cipherString, string securityKey, bool useHashing)
        {
            string returnValue = string.Empty;

            try
            {
                byte[] keyArray;
                // Null or malformed Base64 throws here and is reported as DecryptionFailure.
                byte[] toDecryptArray = Convert.FromBase64String(cipherString);

                #region Validation Check
                #region -> Validation Check for Data To Encrypt 
                ValidateInput(cipherString);
                #endregion

                #region -> Validation Check for security key
                ValidateInput(securityKey);
                #endregion
                #endregion

                //get the byte code of the string
                if (useHashing)
                {
                    MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
                    keyArray = hashmd5.ComputeHash(UTF8Encoding.UTF8.GetBytes(securityKey));
                    hashmd5.Clear();
                }
                else
                    keyArray = UTF8Encoding.UTF8.GetBytes(securityKey);

                TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
                tdes.Key = keyArray;
                tdes.Mode = CipherMode.ECB;
                tdes.Padding = PaddingMode.PKCS7;

                ICryptoTransform cTransform = tdes.CreateDecryptor();
                // A wrong key or useHashing flag usually fails the PKCS7 padding check here
                // instead of returning text.
                byte[] resultArray = cTransform.TransformFinalBlock(toDecryptArray, 0,
                  toDecryptArray.Length);
                tdes.Clear();
                //return the Clear decrypted TEXT
                returnValue = UTF8Encoding.UTF8.GetString(resultArray);
            }
            catch (Exception ex)
            {
                throw new EncryptionException(EncryptionException.Code.DecryptionFailure, ex, MethodInfo.GetCurrentMethod());
            }

            return returnValue;
        }

        private static bool ValidateInput(string inputValue)
        {
            return true;
        }
    }
}
