using System;

namespace Intel.BCP.Utils
{
    /// <summary>
    /// Thrown when the command line holds no argument for the flag that was asked for.
    /// </summary>
    public class FlagNotFoundException : Exception
    {
        public FlagNotFoundException() : base("The flag was not found on the command line.")
        {
        }
    }
}
