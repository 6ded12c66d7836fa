using System;
using Intel.BCP.Utils;

namespace CommandLineProbe
{
    /// <summary>
    /// Test helper: answers, one line each, what CommandLineArgs finds in this process's own
    /// arguments.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            var args = CommandLineArgs.Instance;
            Console.WriteLine(args.GetFlagValue("/mode", '='));
            try
            {
                args.GetFlagValue("/missing", '=');
            }
            catch (FlagNotFoundException e)
            {
                Console.WriteLine(e.GetType().Name);
            }
            Console.WriteLine(args.DoesFlagExist("/VERBOSE") + " " + args.DoesFlagExist("/VERBOSE", true));
            Console.WriteLine(args.ArgsAsString());
        }
    }
}
