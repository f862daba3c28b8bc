using System.Reflection;
using SydeLor.Licensing;

[assembly: AssemblyVersion("1.1.24.0")]

// The release date that LicenseManager (evaluation period) and VersionChecker (current version) read.
[assembly: ReleaseDate("03.01.2010")]
