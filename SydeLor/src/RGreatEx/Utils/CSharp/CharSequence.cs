/*
 * Pairs an escape's hex digit text with the char it denotes; Convert.ToChar throws for values
 * above FFFF, and Hex lets callers advance past the digits.
 */
using System;
using System.Globalization;

namespace SydeLor.RGreatEx.Utils.CSharp
{
    public struct CharSequence
    {
        private readonly char value;
        private readonly string hex;
        public CharSequence(string hex)
        {
            value = Convert.ToChar(int.Parse(hex, NumberStyles.HexNumber));
            this.hex = hex;
        }
        public char Value { get { return value; } }
        public string Hex { get { return hex; } }
    }
}
