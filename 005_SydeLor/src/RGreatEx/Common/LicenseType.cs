namespace SydeLor.RGreatEx.Common
{
    public enum LicenseType : byte
    {
        Developer = 1,
        Enterprise = 2,
        OpenSource = 3,
        MVP = 4
    }
}
