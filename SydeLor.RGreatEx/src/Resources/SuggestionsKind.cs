/*
 * Enumerates four suggestion modes: smart, user template, shortest and longest.
 */
namespace SydeLor.RGreatEx.Resources
{
    public enum SuggestionsKind
    {
        Smart,
        UserTemplate,
        Shortest,
        Longest
    }
}
