/*
 * Tells constructor, method and property member descriptions apart.
 */
namespace SydeLor.RGreatEx.Utils.Services {
    #region enums

    public enum MemberKind {
        Constructor,
        Method,
        Property
    }
    #endregion
}
