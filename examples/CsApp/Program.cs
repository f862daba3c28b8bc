using System;
using System.Collections.Generic;

namespace CsApp
{
    public class Program
    {
        /// <summary>
        /// 2 * 3 + 1 folds to the compile-time constant 7.
        /// </summary>
        private const int Limit = 2 * 3 + 1;

        public static void Main(string[] args)
        {
            Console.WriteLine("Hello, world");
            Console.WriteLine("Good bye");
            string empty = "";
            string newLine = "\n";
            // The escaped backslash makes this the 7-character path c:\temp.
            string path = "c:\\temp";
            int mask = 255;
            int total = 2 * 3 + 1;
            int[] numbers = new int[] { 1, 2, 3 };
            List<string> names = new List<string>();
            int index = args.Length;
            Console.WriteLine(numbers[index] + names[index] + path[index]);
            if (index > Limit)
                throw new ArgumentException("Too many arguments", "args");
            bool same = path.Equals(newLine);
            // Looked up for the current UI culture. NeutralResourcesLanguage("en") lets English
            // cultures use the main assembly's resources without probing for satellite assemblies.
            string greeting = Properties.Resources.Greeting;
            Console.WriteLine(greeting + empty + mask + total + same);
            Console.WriteLine("c:\\temp");
        }

        #region Don't localize
        private static string Tag()
        {
            return "internal tag";
        }
        #endregion
    }
}
