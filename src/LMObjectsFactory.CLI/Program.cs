/*
 * Command-line entry point: takes exactly one project path and converts it. It returns 1 on wrong
 * argument count or failed conversion, otherwise 0.
 */
using System;

namespace LMObjectsFactory
{
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("Usage: LMObjectsFactory.CLI <project.lwc>");
                return 1;
            }
            if (!new JsonToPagConverter(args[0]).convertJsonToPag())
            {
                Console.Error.WriteLine("Conversion of " + args[0] + " failed.");
                return 1;
            }
            return 0;
        }
    }
}
