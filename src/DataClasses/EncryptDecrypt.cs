using System;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Security.Cryptography;

namespace SolutionCenter.DataClasses
{
    /// <summary>
    /// This object is used to encrypt or decrypt any objects to a file
    /// </summary>
    public class EncryptDecrypt
    {
        #region constructors
        #endregion
        #region private methods
        /// <summary>
        /// Private method to generate a key
        /// </summary>
        /// <returns></returns>
        private static string GenerateKey()
        {
            DESCryptoServiceProvider desCrypto = (DESCryptoServiceProvider)DESCryptoServiceProvider.Create();
            return ASCIIEncoding.ASCII.GetString(desCrypto.Key);
        }
        #endregion
        #region public methods
        /// <summary>
        /// Static method to encrypt a file
        /// </summary>
        /// <param name="sInputFilename"></param>
        /// <param name="sOutputFilename"></param>
        /// <param name="sKey"></param>
        public static void EncryptFile(string sInputFilename,
           string sOutputFilename,
           string sKey)
        {

            FileStream fsInput = new FileStream(sInputFilename,
               FileMode.Open,
               FileAccess.Read);

            FileStream fsEncrypted = new FileStream(sOutputFilename,
               FileMode.Create,
               FileAccess.Write);
            DESCryptoServiceProvider DES = new DESCryptoServiceProvider();
            // DES needs an 8-byte key, and ASCII gives one byte per character, so sKey must be
            // exactly 8 characters or this setter throws. Key and IV both come from sKey, so
            // DecryptFile must receive the same string.
            DES.Key = ASCIIEncoding.ASCII.GetBytes(sKey);
            DES.IV = ASCIIEncoding.ASCII.GetBytes(sKey);
            ICryptoTransform desencrypt = DES.CreateEncryptor();
            CryptoStream cryptostream = new CryptoStream(fsEncrypted,
               desencrypt,
               CryptoStreamMode.Write);

            // The whole input is read into memory at once. With the default CBC mode and PKCS7
            // padding, the output is rounded up to the next 8-byte block. For example, 20 bytes
            // become 24.
            byte[] bytearrayinput = new byte[fsInput.Length];
            fsInput.Read(bytearrayinput, 0, bytearrayinput.Length);
            cryptostream.Write(bytearrayinput, 0, bytearrayinput.Length);
            // Closing the crypto stream first writes the final padded block; closing fsEncrypted
            // before it would cut the file short.
            cryptostream.Close();
            fsInput.Close();
            fsEncrypted.Close();
            // The plain input file is removed once encryption has finished.
            File.Delete(sInputFilename);


        }

        /// <summary>
        /// Static method to decrypt a file
        /// </summary>
        /// <param name="sInputFilename"></param>
        /// <param name="sOutputFilename"></param>
        /// <param name="sKey"></param>
        public static void DecryptFile(string sInputFilename,
            string sOutputFilename,
            string sKey)
        {
            DESCryptoServiceProvider DES = new DESCryptoServiceProvider();
            DES.Key = ASCIIEncoding.ASCII.GetBytes(sKey);
            DES.IV = ASCIIEncoding.ASCII.GetBytes(sKey);
            FileStream fsread = new FileStream(sInputFilename,
               FileMode.Open,
               FileAccess.Read);
            ICryptoTransform desdecrypt = DES.CreateDecryptor();
            CryptoStream cryptostreamDecr = new CryptoStream(fsread,
               desdecrypt,
               CryptoStreamMode.Read);
            
            StreamWriter sw = new StreamWriter(sOutputFilename);
            try
            {
                // The decrypted bytes are read as text and written out through a StreamWriter, so
                // the output is a text file rather than a byte-for-byte copy.
                sw.Write(new StreamReader(cryptostreamDecr).ReadToEnd());
                sw.Flush();

                cryptostreamDecr.Close();
            }
            finally
            {
                sw.Close();
                fsread.Close();
            }
        }

        /// <summary>
        /// Private method to decrypt a test file and encrypt it again
        /// </summary>
        private static void test()
        {
            String sKey = "CHANGEME"; // must be 8 bytes
            string encFile = Application.StartupPath + "\\test.dat";
            string decFile = Application.StartupPath + "\\testDecrypted.xml";
            // Attempt to decrypt file...
            EncryptDecrypt.DecryptFile(encFile, decFile, sKey);
            //...and encrypt it.
            EncryptDecrypt.EncryptFile(decFile, encFile, sKey);
        }
        #endregion
    }
}
