using System.IO;

namespace Intel.CFC.Utils
{
    /// <summary>
    /// Settings that are worked out while the program runs.
    /// </summary>
    public class RunTimeSettingsManager
    {
        private static readonly RunTimeSettingsManager _instance = new RunTimeSettingsManager();

        private RunTimeSettingsManager()
        {
        }

        public static RunTimeSettingsManager Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// The folder for the hub's encrypted file-transfer files, under the temporary folder. It is
        /// created when missing, so it always exists.
        /// </summary>
        public string GetFileTransferFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "UniteFileTransfer");
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
