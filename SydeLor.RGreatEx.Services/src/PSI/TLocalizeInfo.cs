/*
 * Declares two enums: StringKind, the form of a string literal, and MemberKind, a constructor,
 * method or property.
 */
using JetBrains.ReSharper.Psi.Resolve;
using SydeLor.Annotations;

namespace SydeLor.RGreatEx.Services.PSI
{
    public enum StringKind
    {
        /// <summary>
        /// The explicit -1 shifts the members after it, so Regular is 0 and Verbatim is 1.
        /// </summary>
        Unknown = -1,
        Regular,
        Verbatim
    }
    
    public enum MemberKind
    {
        Constructor,
        Method,
        Property
    }
}
