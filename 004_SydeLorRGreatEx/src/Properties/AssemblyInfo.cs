using SydeLor.Licensing;

// The release date that LicenseManager (evaluation period) and VersionChecker (current version) read.
[assembly: ReleaseDate("03.01.2010")]
