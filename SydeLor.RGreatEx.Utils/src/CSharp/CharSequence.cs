/*
 * Holds a char parsed from hexadecimal digits, together with the digit text it came from.
 */
using System;
using System.Globalization;

namespace SydeLor.RGreatEx.Utils.CSharp {
    public struct CharSequence {
        /// <summary>
        /// Throws on non-hex text or on values above 0xFFFF; Hex keeps the digits so callers know
        /// how many characters to skip.
        /// </summary>
        public CharSequence(string hex) {
            this.value = Convert.ToChar(int.Parse(hex, NumberStyles.HexNumber));
            this.hex   = hex;
        }

        public char Value {
            get {
                return value;
            }
        }

        public string Hex {
            get {
                return hex;
            }
        }

        readonly string hex;
        readonly char   value;
    }
}
