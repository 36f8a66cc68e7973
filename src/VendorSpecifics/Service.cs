using System;
using System.Text;
using System.Security.Cryptography;
using System.Xml.Serialization;

namespace VendorSpecifics
{
    /// <summary>
    /// Service related properties, compatible with myZALVARENClient service mode experties.
    /// </summary>
    public class Service
    {

        #region static values
        /// service password salt, added for security

        private static readonly string servicePwSalt = "servicePwSalt";

        #endregion

        #region private methods

        /// <summary>
        /// get instance
        /// </summary>
        /// <returns></returns>
        private static Service GetInstance()
        {
            return VendorSpecifics.GetInstance().Service;
        }

        #region private fields

        /// hash value for service password (salt + password candidate).
        private string servicePwLongHash = string.Empty;

        /// hash value for short service password (salt + password candidate). For short press on main menu "START" button.
        private string servicePwShortHash = string.Empty;

        #endregion
        #endregion
        #region public methods

        /// <summary>
        /// Standard constructor.
        /// </summary>
        public Service()
        {
        }
        #region public fields

        /// <summary>
        /// service password hash value (salt + password candidate)
        /// </summary>
        [XmlAttribute("ServicePwLongHash")]
        public string ServicePwLongHash
        {
            get { return servicePwLongHash; }
            set { servicePwLongHash = value; }
        }

        /// <summary>
        /// short service password hash value (salt + password candidate)
        /// </summary>
        [XmlAttribute("ServicePwShortHash")]
        public string ServicePwShortHash
        {
            get { return servicePwShortHash; }
            set { servicePwShortHash = value; }
        }

        #endregion

        #region static methods

        /// <summary>
        /// initialize fileds with default values
        /// </summary>
        internal void CreateServiceHashes()
        {
            // Both stored hashes are computed with the same salted scheme that CheckServicePw
            // uses, so the salt and the encoding must stay in step with it.
            this.servicePwShortHash = Service.CreateServicePwHash("<short-service-password>");
            this.servicePwLongHash = Service.CreateServicePwHash("<service-password>");
        }

        /// <summary>
        /// checks the plain text password by using the password hash instead of pw in clear.
        /// </summary>
        /// <param name="pw">password in clear</param>
        /// <returns>password match</returns>
        public static bool CheckServicePw(string pw)
        {
            // Null or empty is rejected before hashing, so an empty password never matches.
            if (pw == null || pw == string.Empty)
                return false;

            Service instance = Service.GetInstance();
            string pwHash = Service.CreateServicePwHash(pw);

            // compare
            if (pwHash == instance.ServicePwLongHash)
                return true;

            if (pwHash == instance.ServicePwShortHash)
                return true;

            return false;
        }

        /// <summary>
        /// creates a service password hash value.
        /// </summary>
        /// <param name="pw">password in clear</param>
        /// <returns>password hash</returns>
        public static string CreateServicePwHash(string pw)
        {
            // try to compute password hash noShortPWComparison
            try
            {
                // The salt is appended after the password, not before it, so changing this order
                // invalidates every stored hash.
                string pwPlusSalt = pw + servicePwSalt;
                using (HashAlgorithm sha256 = SHA256.Create())
                {
                    // create "fixed-sized hash" of variable-sized string input
                    System.Text.UTF8Encoding objUTF8 = new System.Text.UTF8Encoding();
                    byte[] pwHash = sha256.ComputeHash(objUTF8.GetBytes(pwPlusSalt));


                    // convert byte array to string
                    System.Text.StringBuilder sb = new StringBuilder("");
                    foreach (byte b in pwHash)
                    {
                        // The output is uppercase hex, two characters per byte, giving 64
                        // characters for SHA-256. The comparison in CheckServicePw is
                        // case-sensitive, so stored hashes must also be uppercase.
                        sb.Append(b.ToString("X2"));
                    }

                    return sb.ToString();
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Debugger.Log(0, "err", " error" + e.Message + e.StackTrace);
            }
            // Any failure yields an empty string, which the callers treat as a hash that matches
            // nothing.
            return string.Empty;
        }
        #endregion
    }
        #endregion
}
