using System;
using SydeLor.Annotations;

namespace SydeLor.Licensing
{
    /// <summary>
    /// A product as the registration form sees it: its name, version, current licence and pages.
    /// </summary>
    public interface IProductLicense
    {
        [NotNull] string Name { get; }
        [NotNull] Version Version { get; }
        [NotNull] LicenseInfo License { get; }
        [NotNull] string PurchasePage { get; }
        [NotNull] string GetEvalLicensePage { get; }

        void ApplyLicense([NotNull] string key, [NotNull] string signature);

        [NotNull]
        LicenseInfo ParseLicense([NotNull] string key, [NotNull] string signature);
    }
}
