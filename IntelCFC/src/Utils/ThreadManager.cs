using System.Threading;

namespace Intel.CFC.Utils
{
    /// <summary>
    /// Creates the library's worker threads.
    /// </summary>
    public class ThreadManager
    {
        private static readonly ThreadManager _instance = new ThreadManager();

        private ThreadManager()
        {
        }

        public static ThreadManager Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// A named background thread, so it never keeps the process alive; the caller starts it.
        /// </summary>
        public Thread CreateThread(ParameterizedThreadStart start, string name)
        {
            return new Thread(start) { Name = name, IsBackground = true };
        }
    }
}
