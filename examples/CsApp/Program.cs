using System;
using System.Collections.Generic;

namespace CsApp
{
    public class Program
    {
        private const int Limit = 2 * 3 + 1;

        public static void Main(string[] args)
        {
            Console.WriteLine("Hello, world");
            Console.WriteLine("Good bye");
            string empty = "";
            string line = "first\r\nsecond";
            int mask = 255;
            int[] numbers = new int[] { 1, 2, 3 };
            int index = args.Length;
            Console.WriteLine(numbers[index]);
            if (index > Limit)
                throw new ArgumentException("Too many arguments", "args");
            string greeting = Properties.Resources.Greeting;
            Console.WriteLine(greeting + empty + line + mask);
        }
    }
}
