/*
 * Exposes one process-wide license description for the product through the static Instance field.
 * The current LicenseInfo is read from LicenseManager when the object is built. It is read again
 * only after ApplyLicense enters a new key. ParseLicense turns a key and signature into a
 * LicenseInfo without entering it, so the stored License does not change.
 */
using System;
using SydeLor.Annotations;
using SydeLor.Licensing;
using SydeLor.RGreatEx.Components;

namespace SydeLor.RGreatEx
{
    public class ProductLicense : IProductLicense
    { 
        /// <summary>
        /// Private, so the only instance is the one made by the static Instance initializer;
        /// License holds whatever the manager reports at that moment.
        /// </summary>
        private ProductLicense()
        {
            Version = new Version("1.1.24");
            License = LicenseManager.Instance.LicenseInfo;
        }

        [NotNull] 
        public string Name
        {
            get { return "RGreatEx"; }
        }

        [NotNull] 
        public Version Version
        {
            get; 
            private set;
        }

        [NotNull] 
        public LicenseInfo License
        {
            get; 
            private set;
        }

        [NotNull] 
        public string PurchasePage
        {
            get{ return "http://vendor.example/Purchase/default.aspx"; }
        }

        [NotNull]
        public string GetEvalLicensePage
        {
            get { return "http://www.vendor.example/Purchase/RGreatEx/GetEvalLicense.aspx"; }
        }

        public void ApplyLicense([NotNull] string key, [NotNull] string signature)
        {
            if (key == null)
                throw new ArgumentNullException("key");
            if (signature == null)
                throw new ArgumentNullException("signature");
            // Entering the license comes first and License is then re-read, because the property
            // caches a LicenseInfo and would otherwise keep showing the old one.
            LicenseManager.Instance.EnterLicense(key, signature);
            License = LicenseManager.Instance.LicenseInfo;
        }

        [NotNull]
        public LicenseInfo ParseLicense([NotNull] string key, [NotNull] string signature)
        {
            if (key == null)
                throw new ArgumentNullException("key");
            if (signature == null)
                throw new ArgumentNullException("signature");
            // Only builds a LicenseInfo for inspection; nothing is entered into the manager, and
            // License stays as it was.
            return LicenseManager.Instance.CreateLicenseInfo(key, signature);
        }

        public static IProductLicense Instance = new ProductLicense();
    }
}
