using System;
using SydeLor.Annotations;

namespace SydeLor.Licensing
{
    /// <summary>
    /// An evaluation licence: valid for trialPeriod days after the product's release date.
    /// </summary>
    public class EvalLicenseInfo : LicenseInfo
    {
        public EvalLicenseInfo([NotNull] string licenseKey, [NotNull] string licenseSignature, [NotNull] string data,
            int trialPeriod, DateTime releaseDate)
            : base(licenseKey, licenseSignature, LicenseType.Evaluation, data)
        {
            ExpirationDate = releaseDate.AddDays(trialPeriod);
        }

        public DateTime ExpirationDate { get; private set; }

        public override bool IsValid
        {
            get { return DateTime.Now <= ExpirationDate; }
        }
    }
}
