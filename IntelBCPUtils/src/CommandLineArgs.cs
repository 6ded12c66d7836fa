/*
 * Reads the process's command-line arguments once, through a lazily created shared instance, and
 * answers flag queries against them. Flags match case-insensitively by default, either as whole
 * arguments or as a flag-plus-splitter prefix that carries a value.
 */
using System;
using System.Linq;

namespace Intel.BCP.Utils
{
    public class CommandLineArgs
    {
        private static CommandLineArgs instance; 
        private string[] Args = new string[0];        
        private CommandLineArgs() 
        {
            // GetCommandLineArgs puts the program name first, which ArgsAsString drops.
            Args = Environment.GetCommandLineArgs();
        }

        public static CommandLineArgs Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new CommandLineArgs();
                }
                return instance;
            }
        }
        
        public string GetFlagValue(string flag, char splitter)
        {
            foreach (string arg in Args)
            {
                // The splitter is part of the prefix, so with ':' the flag "-mode" matches
                // "-MODE:fast" and yields "fast", but not "-modes:x".
                if(arg.ToUpper().StartsWith(flag.ToUpper() + splitter))
                {
                    string[] flagValuePairs = arg.Split(splitter);
                    if (flagValuePairs.Length >1)
                        return flagValuePairs[1];
                    else
                        return string.Empty;
                }
            }
            // Reached only when no argument matched, so callers needing a default must catch this.
            throw new FlagNotFoundException();
        }      

        public bool DoesFlagExist(string flag, bool checkCase = false)
        {
            foreach (string arg in Args)
            {
                if(checkCase)
                {
                    if(flag == arg)
                        return true;
                }else
                {
                    if(flag.ToUpper() == arg.ToUpper())
                        return true;
                }
            }                    
            return false;
        }

        public string ArgsAsString()
        {
            // Drops every argument equal to the first one, not just the first position.
            string[] args = Args.Where(w => w != Args[0]).ToArray();
            return String.Join(" ", args);
        }
    }
}
