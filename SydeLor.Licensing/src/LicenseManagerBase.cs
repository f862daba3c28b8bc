using System;
using Microsoft.Win32;
using SydeLor.Annotations;

namespace SydeLor.Licensing
{
    /// <summary>
    /// Keeps the licence key and signature in the current user's registry under RegKey and checks them
    /// against the product's password and public key.
    /// </summary>
    public abstract class LicenseManagerBase
    {
        private const string KeyValueName = "LicenseKey";
        private const string SignatureValueName = "LicenseSignature";

        public abstract string RegKey { get; }
        protected abstract string Password { get; }
        protected abstract string PublicKey { get; }
        protected abstract int TrialPeriod { get; }
        protected abstract DateTime ReleaseDate { get; }

        protected abstract void OnEnterValidLicense();
        protected abstract void ShowRegistrationForm();

        [CanBeNull]
        public string LicenseKey
        {
            get { return ReadValue(KeyValueName); }
        }

        [CanBeNull]
        public string LicenseSignature
        {
            get { return ReadValue(SignatureValueName); }
        }

        [NotNull]
        public LicenseInfo LicenseInfo
        {
            get { return CreateLicenseInfo(LicenseKey, LicenseSignature); }
        }

        /// <summary>
        /// Stores the licence; null key and signature clear the stored one.
        /// </summary>
        public void EnterLicense([CanBeNull] string key, [CanBeNull] string signature)
        {
            using (RegistryKey regKey = Registry.CurrentUser.CreateSubKey(RegKey))
            {
                if (key == null || signature == null)
                {
                    regKey.DeleteValue(KeyValueName, false);
                    regKey.DeleteValue(SignatureValueName, false);
                    return;
                }
                regKey.SetValue(KeyValueName, key);
                regKey.SetValue(SignatureValueName, signature);
            }
            if (LicenseInfo.IsValid)
                OnEnterValidLicense();
        }

        /// <summary>
        /// Parses a key and signature without storing them.
        /// </summary>
        [NotNull]
        public LicenseInfo CreateLicenseInfo([CanBeNull] string key, [CanBeNull] string signature)
        {
            return LicenseInfo.Create(key, signature, Password, PublicKey, TrialPeriod, ReleaseDate);
        }

        /// <summary>
        /// True for a valid licence; otherwise asks for one and returns false.
        /// </summary>
        public bool ValidateLicense()
        {
            if (LicenseInfo.IsValid)
                return true;
            ShowRegistrationForm();
            return false;
        }

        [CanBeNull]
        private string ReadValue(string name)
        {
            using (RegistryKey regKey = Registry.CurrentUser.OpenSubKey(RegKey))
                return regKey == null ? null : regKey.GetValue(name) as string;
        }
    }
}
