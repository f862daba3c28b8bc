/*
 * Base for validators that pack a license key and the current Windows user name into bytes and
 * decide whether a key is held by a different user. CreatePackage takes the key from the manager
 * and the user from the current Windows identity. ToBytes joins the two values with '|' in UTF-8.
 * GetPackage and FromBytes parse received bytes back and fall to Empty on anything malformed.
 * IsUsedByOther reports a conflict only for the same key under a different user.
 */
using System;
using System.Security.Principal;
using System.Text;
using JetBrains.Util;

namespace SydeLor.Licensing
{
    public abstract class LicenseKeyValidatorBase
    {
        /// <summary>
        /// Used when the Windows identity cannot be read; HasUserName treats it as no user, so such
        /// a package never counts as a conflict.
        /// </summary>
        private const string UnknownUser = "<UNKNOWN USER>";

        #region Package
        public struct NetwotkPackage
        {
            public readonly string LicenseKey;
            public readonly string UserName;

            public NetwotkPackage(string licenseKey, string userName)
            {
                LicenseKey = licenseKey;
                UserName = userName;
            }

            public bool HasLicenseKey
            {
                get { return !String.IsNullOrEmpty(LicenseKey); }
            }

            public bool HasUserName
            {
                get { return !String.IsNullOrEmpty(UserName) && !String.Equals(UserName, UnknownUser, StringComparison.OrdinalIgnoreCase); }
            }

            public byte[] ToBytes()
            {
                // Example: key "ABC" with user "DOM\bob" becomes the UTF-8 bytes of "ABC|DOM\bob".
                return Encoding.UTF8.GetBytes(String.Join("|", new[] { LicenseKey, UserName }));
            }

            public static NetwotkPackage FromBytes(byte[] data)
            {
                if (data != null)
                {
                    string text = Encoding.UTF8.GetString(data);
                    string[] parts = text.Split('|');
                    // Exactly two non-empty parts are required, so a key or user name containing
                    // '|' reads back as Empty.
                    if (parts.Length == 2)
                    {
                        string licenseKey = parts[0];
                        string userName = parts[1];
                        if (!String.IsNullOrEmpty(licenseKey) && !String.IsNullOrEmpty(userName))
                            return new NetwotkPackage(licenseKey, userName);

                    }
                }
                return Empty;
            }

            public bool IsUsedByOther(NetwotkPackage other)
            {
                // Both packages need a key and a real user name. Keys and users are compared
                // ignoring case, so "DOM\bob" and "dom\BOB" with the same key do not conflict.
                if (HasLicenseKey && HasUserName && other.HasLicenseKey && other.HasUserName)
                    return String.Equals(LicenseKey, other.LicenseKey, StringComparison.OrdinalIgnoreCase) &&
                        !String.Equals(UserName, other.UserName, StringComparison.OrdinalIgnoreCase);

                return false;
            }

            /// <summary>
            /// The default struct has null fields, so HasLicenseKey and HasUserName are both false
            /// for it.
            /// </summary>
            public static readonly NetwotkPackage Empty = new NetwotkPackage();
        }
        #endregion

        protected LicenseManagerBase manager;
        protected string productName;
        protected string purchasePage;

        protected LicenseKeyValidatorBase(LicenseManagerBase manager, string productName, string purchasePage)
        {
            this.manager = manager;
            this.productName = productName;
            this.purchasePage = purchasePage;
        }

        /// <summary>
        /// Wraps FromBytes so that a decoding exception is logged and yields Empty instead of
        /// propagating.
        /// </summary>
        protected static NetwotkPackage GetPackage(byte[] data)
        {
            try
            {
                return NetwotkPackage.FromBytes(data);
            }
            catch (Exception e)
            {
                Logger.LogExceptionSilently(e);
                return NetwotkPackage.Empty;
            }
        }

        protected static string GetWindowsUserName()
        {
            try
            {
                WindowsIdentity currentIdentity = WindowsIdentity.GetCurrent();
                if (currentIdentity != null)
                    return currentIdentity.Name;
            }
            catch (Exception e)
            {
                Logger.LogExceptionSilently(e);
            }

            return UnknownUser;
        }

        public virtual NetwotkPackage CreatePackage()
        {
            // Without a license key there is nothing to compare, so the package is Empty.
            return String.IsNullOrEmpty(manager.LicenseKey) ? NetwotkPackage.Empty : 
                new NetwotkPackage(manager.LicenseKey, GetWindowsUserName());
        }
    }
}
