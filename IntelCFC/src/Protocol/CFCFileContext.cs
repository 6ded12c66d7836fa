using System.IO;

namespace Intel.CFC.Protocol
{
    /// <summary>
    /// A file in transfer: its stream, the FileStart that announced it and how far it has come.
    /// </summary>
    public class CFCFileContext
    {
        public Stream fs { get; set; }
        public CFCFileStart fileStart { get; set; }
        public long currentIndex { get; set; }
    }
}
