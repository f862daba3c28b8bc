/*
 * Byte-backed license categories; zero is Unknown, the default for unset fields.
 */
namespace SydeLor.Licensing
{
    public enum LicenseType : byte
    {
        Unknown = 0,
        Developer = 1,
        Enterprise = 2,
        OpenSource = 3,
        MVP = 4,
        Evaluation = 5
    }
}
