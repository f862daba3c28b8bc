using System;
using System.Runtime.CompilerServices;

using SydeLor.RGreatEx.Common;

/// <summary>
/// Argument checks. Every helper first rejects its own null arguments with ArgumentNullException,
/// then inspects them.
/// </summary>
public static class Assertion
{
    /// <summary>
    /// Returns true only when every element is null, so an empty array gives true. A single literal
    /// null binds to the array itself and throws instead.
    /// </summary>
    public static bool IsNull(params object[] args)
    {
        IsNotNull(args, "args");
        foreach (var x in args)
        {
            if (x != null)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Validates that <paramref name="value"/> is of type <paramref name="validType"/>.
    /// </summary>
    /// <param name="value"><see cref="object"/> to check.</param>
    /// <param name="validType"><see cref="Type"/> the <paramref name="value"/> must be of.</param>
    /// <param name="paramName"><see cref="string.IsNullOrEmpty"/> string containing the name of the parameter that cannot be null.</param>
    public static void IsNotNullOrInvalidType(object value, System.Type validType, string paramName)
    {
        // Checked before GetType, which would otherwise fail with NullReferenceException.
        IsNotNull(value, paramName);
        var type = value.GetType();
        if (!IsValidType(type, validType))
            throw new ArgumentException(SR.IsNotNullOrInvalidTypeFormat(validType, type), paramName);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool IsNullOrEmpty(string value)
    {
        return value == null || value == string.Empty;
    }

    /// <summary>
    /// Determines whether the <paramref name="valueType"/> is the same as <paramref name="validType"/> or whether
    /// <paramref name="valueType"/> is derived from <paramref name="validType"/>.
    /// </summary>
    /// <param name="valueType">The type to check.</param>
    /// <param name="validType">The valid type to check.</param>
    /// <returns>True if <paramref name="valueType"/> is derived from or is the same as <paramref name="validType"/>, false otherwise.</returns>
    public static bool IsValidType(Type valueType, Type validType)
    {
        IsNotNull(valueType, "valueType");
        IsNotNull(validType, "validType");
        // IsAssignableFrom already covers equal types, base classes and implemented interfaces;
        // the Equals test only answers the common case first.
        return valueType.Equals(validType) || validType.IsAssignableFrom(valueType);
    }

    /// <summary>
    /// Validates that <paramref name="value"/> is of type <typeparamref name="T"/>.
    /// </summary>
    /// <typeparam name="T">Valid type to check <paramref name="value"/> against .</typeparam>
    /// <param name="value"><see cref="object"/> to check.</param>
    /// <param name="paramName"><see cref="string.IsNullOrEmpty"/> string containing the name of the parameter that cannot be null.</param>
    public static void IsNotNull<T>(object value, string paramName)
    {
        // A null value is reported under the name "value", not under paramName.
        IsNotNull(value, "value");
        IsNotNull(paramName, "paramName");
        if (!IsValidType(value.GetType(), typeof(T)))
            throw new ArgumentException(SR.IsNotNullOrInvalidTypeFormat(typeof(T), value), paramName);
    }

    /// <summary>
    /// Overload for a Type rather than an instance. validType must not be null or the comparison
    /// throws.
    /// </summary>
    public static void IsNotNullOrInvalidType(Type value, Type validType, string paramName)
    {
        IsNotNull(value, paramName);
        if (!value.Equals(validType) && !validType.IsAssignableFrom(value))
            throw new ArgumentException(SR.IsNotNullOrInvalidTypeFormat(validType, value), paramName);
    }

    /// <summary>
    /// Checks the specified string value to see if it's null or empty.
    /// </summary>
    /// <param name="value">The string to check.</param>
    /// <param name="paramName">The name of the parameter that cannot be null or empty.</param>
    public static void IsNotNullOrEmpty(string value, string paramName)
    {
        IsNotNull(value, paramName);
        if (value.Length == 0)
            throw new ArgumentException(SR.IsNotNullOrEmpty, paramName);
    }

    public static void IsNotNull(object value, string paramName)
    {
        IsNotNull(value, paramName, null);
    }

    /// <summary>
    /// A null message picks the one-argument constructor, so the framework's default text is used.
    /// </summary>
    public static void IsNotNull(object value, string paramName, string message)
    {
        if (value == null)
        {
            if (message == null)
                throw new ArgumentNullException(paramName);
            else
                throw new ArgumentNullException(paramName, message);
        }
    }

    /// <summary>
    /// Returns true if all arguments are not null.
    /// </summary>
    /// <param name="args">Params of type object.</param>
    public static bool IsAllNotNull(params object[] args)
    {
        // Stops at the first null. An empty array gives true.
        IsNotNull(args, "args");
        foreach (var x in args)
        {
            if (x == null)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Stops at the first null. An empty array gives false.
    /// </summary>
    public static bool IsAnyNull(params object[] args)
    {
        IsNotNull(args, "args");
        foreach (var x in args)
        {
            if (x == null)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Stops at the first non-null element. An empty array gives false.
    /// </summary>
    public static bool IsAnyNotNull(params object[] args)
    {
        IsNotNull(args, "args");
        foreach (var x in args)
        {
            if (x != null)
                return true;
        }
        return false;
    }
}
