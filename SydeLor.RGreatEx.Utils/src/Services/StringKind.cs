/*
 * Unknown is -1, so Regular and Verbatim keep 0 and 1.
 */
namespace SydeLor.RGreatEx.Utils.Services {
    public enum StringKind {
        Unknown = -1,
        Regular = 0,
        Verbatim = 1
    }
}
