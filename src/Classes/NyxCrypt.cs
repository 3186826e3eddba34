namespace Nyx.Classes
{
    #region

    using Nyx.AppDialogs;

    using System;
    using System.Globalization;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;

    #endregion

    /// <summary>
    /// Helper class to encrypt and decrypt passwords
    /// </summary>
    internal class NyxCrypt
    {
        #region Constants and Fields

        /// <summary>
        /// The Key that is used for encryption
        /// </summary>
        private readonly string Key = "ENCRYPTION_KEY_PLACEHOLDER";

        /// <summary>
        /// The Rijndael-Encryption
        /// </summary>
        private readonly RijndaelManaged rij;
        #endregion

        #region Properties

        /// <summary>
        /// Gets ErrExc.
        /// </summary>
        public Exception ErrExc
        {
            get
            {
                // Holds the last failure. It stays null until one occurs and is not cleared by a
                // later success.
                return this.errExc;
            }
        }
        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the NyxCrypt class
        /// </summary>
        public NyxCrypt()
        {
            // Both the key and the IV come from the same 16-char formatting, so each is 32 bytes,
            // matching the 256-bit key and 256-bit block size. BlockSize is set before IV because
            // an IV must match the current block size.
            this.rij = new RijndaelManaged();
            this.rij.KeySize = 256;
            this.rij.BlockSize = 256;
            this.rij.IV = GetInitKeyVektor(this.Key);
            this.rij.Key = GetFrmtByteKey(this.Key);
            this.rij.Padding = PaddingMode.PKCS7;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Formats the Key, to be a 16-Char-string (32 bytes)
        /// </summary>
        /// <param name="key">The Key tob formatted</param>
        /// <returns>Formatted Key with 16 chars as 32 bytes</returns>
        private static byte[] GetFrmtByteKey(string key)
        {
            // UTF-16 uses 2 bytes per char, so 16 chars give a 32-byte (256-bit) key. A 10-char
            // key gets 6 '#' appended, and a 20-char key is cut to its first 16 chars.
            int keylength = 16; // 16 x 2 byte = 32

            if (key.Length > keylength)
            {
                key = key.Substring(0, keylength);
            }
            else if (key.Length < keylength)
            {
                key = key.PadRight(keylength, '#');
            }

            return Encoding.Unicode.GetBytes(key);
        }

        /// <summary>
        /// Created a InitKeyVektor, which is euqal to the key-length
        /// </summary>
        /// <param name="key">The Key used for encryption</param>
        /// <returns>A 32-byte InitKeyVektor</returns>
        private static byte[] GetInitKeyVektor(string key)
        {
            return GetFrmtByteKey(key);
        }

        /// <summary>
        /// Encrypts a string
        /// </summary>
        /// <param name="strInput">The string to be encrypted</param>
        /// <returns>An encrypted string</returns>
        public string EncryptString(string strInput)
        {
            // Empty input returns an empty string without encrypting. A null input throws at
            // Length.
            string strEncOut = string.Empty;

            
            // Bei leerer Zeile wird direkt ein leerer String zurückgegeben
            if (strInput.Length == 0)
            {
                return strEncOut;
            }

            MemoryStream memstr = null;
            CryptoStream cs = null;
            try
            {
                // Speicher sonst überschreiben!
                memstr = new MemoryStream();
                // PKCS7 with a 32-byte block always adds padding, so "abc" (6 bytes) becomes 32
                // bytes, or 64 hex chars. A 16-char input (32 bytes) becomes 64 bytes.
                cs = new CryptoStream(memstr, this.rij.CreateEncryptor(), CryptoStreamMode.Write);
                var uenc = new UnicodeEncoding(); // Damit bei char(0); 
                byte[] clearBytes = uenc.GetBytes(strInput);

                cs.Write(clearBytes, 0, clearBytes.Length);
                // FlushFinalBlock writes the padded last block; it must run before ToArray or that
                // block is missing.
                cs.FlushFinalBlock();

                // Das Byte-Array in String Konvertieren!
                byte[] encarr = memstr.ToArray();

                // Um einen String aus dem Array zu erhalten
                var bldr = new StringBuilder();
                foreach (byte b in encarr)
                {
                    bldr.Append(b.ToString("X2", NyxMain.NyxCI));
                }

                strEncOut = bldr.ToString();
            }
            catch (ArgumentException errExc)
            {
                // Only ArgumentException is caught here. The empty result then matches empty
                // input, so only ErrExc tells them apart. Other exceptions propagate.
                this.errExc = errExc;
            }
            finally
            {
                if (cs != null)
                {
                    cs.Dispose();
                }

                if (memstr != null)
                {
                    memstr.Dispose();
                }
            }

            return strEncOut;
        }
          
        /// <summary>
        /// Decrypts a hex string
        /// </summary>
        /// <param name="input">The string to bte converted.</param>
        /// <param name="strDecOut">The string variable receive the decrypted string</param>
        /// <returns>False if decryption failed, otherwise true</returns>
        public bool DecryptString(string input, ref string strDecOut)
        {
            if (input.Length == 0)
            {
                strDecOut = string.Empty;
                return true;
            }

            MemoryStream memstr = null;
            CryptoStream cs = null;
            try
            {
                // Zu decodierendes String in ein Bytearray konvertiern
                var btArray = new Byte[input.Length / 2];
                // Two hex chars form each byte. An odd trailing char is ignored. Invalid hex
                // raises FormatException, which yields empty output but still returns true.
                int i = 0;
                int counter = 0;
                while (i < input.Length && (i + 1) < input.Length)
                {
                    btArray[counter] = byte.Parse(
                        input.Substring(i, 2), NumberStyles.AllowHexSpecifier, NyxMain.NyxCI); // radix of 16 = hex
                    counter++;
                    i = i + 2;
                }

                memstr = new MemoryStream(btArray);
                cs = new CryptoStream(memstr, this.rij.CreateDecryptor(), CryptoStreamMode.Read);
                // The buffer has the ciphertext length, which is at least the plaintext length.
                // Its unused tail stays zero, and the Replace below strips it along with any
                // U+0000 in the plaintext.
                var decarr = new Byte[btArray.Length];
                cs.Read(decarr, 0, decarr.Length);

                // Ausgabe Festlegen
                strDecOut = Encoding.Unicode.GetString(decarr).Replace("\0", ""); 
            }
            catch (FormatException)
            {
                strDecOut = string.Empty;
            }
            catch (CryptographicException errExc)
            {
                // Wrong key or bad padding ends here. strDecOut is left unassigned, and the method
                // returns false.
                this.errExc = errExc;
                return false;
            }
            finally
            {
                if (cs != null)
                {
                    cs.Dispose();
                }

                if (memstr != null)
                {
                    memstr.Dispose();
                }
            }

            return true;
        }

        /// <summary>
        /// The decrypt psw.
        /// </summary>
        /// <param name="password">
        /// The password.
        /// </param>
        /// <returns>
        /// The decrypted password.
        /// </returns>
        public static string DecryptPasw(string password)
        {
            // If decryption throws CryptographicException, ret stays null. The caller then gets
            // null after the warning dialog.
            string ret = null;
            var nc = new NyxCrypt();
            if (!nc.DecryptString(password, ref ret))
            {
                string msg = "ErrDecryptPW";
                string[] args = { nc.ErrExc.Message.ToString() };
                MessageHandler.ShowDialog(
                    GuiHelper.GetResourceMsg(msg, args), nc.ErrExc, MessageHandler.EnumMsgType.Warning);
            }

            return ret;
        }

        /// <summary>
        /// The encrypt psw.
        /// </summary>
        /// <param name="password">
        /// The password.
        /// </param>
        /// <returns>
        /// The encrypted password.
        /// </returns>
        public static string EncryptPasw(string password)
        {
            // Every instance uses the same fixed key and IV, so this output can be read back with
            // DecryptPasw.
            var nc = new NyxCrypt();
            return nc.EncryptString(password);
        }

        #endregion
        private Exception errExc;

    }
}
