namespace SydeLor.Licensing
{
    /// <summary>
    /// What NewVersionAvailableForm shows: the running version, the newest released one and where to get it.
    /// </summary>
    public abstract class VersionCheckerBase
    {
        public abstract VersionInfo GetCurrentVersion();

        public abstract VersionInfo GetLastVersion();

        public abstract string ProductName { get; }

        public abstract string DownloadUrl { get; }
    }
}
