using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Media;
using System.Xml.Serialization;

namespace Intel.CFC.Utils
{
    /// <summary>
    /// Maintains CFC local settings and the properties are serialized to an instance of LocalSettings and stored on disk.
    /// </summary>
    [Serializable()]
    public class LocalSettings
    {
        /// <summary>
        /// Indicates if the local CFC app should upload telemetry information.
        /// </summary>
        public bool CollectTelemetryData
        {
            get;
            set;
        }

        /// <summary>
        /// Indicates if the local CFC instance allows remote keyboard mouse.
        /// </summary>
        public bool AllowRemoteKeyboardMouse
        {
            get;
            set;
        }

        /// <summary>
        /// Stores the users avatar image. Use AvatarImage to get or set this as an ImageSource that is used for binding in the CFC UI.
        /// </summary>
        public byte[] AvatarBytes
        {
            get;
            set;
        }

        /// <summary>
        /// Stores the user's user name. Do not use directly, instead use the UserManager to get and set this value.
        /// </summary>
        public string Username
        {
            get;
            set;
        }

        /// <summary>
        /// Indicates if incoming connections should be prompted to the user before prompting the user for the PIN.
        /// </summary>
        public bool PromptForIncomingConnections
        {
            get;
            set;
        }

        /// <summary>
        /// creates a new instance of LocalSettings.
        /// </summary>
        public LocalSettings()
        {
            // These defaults stay in place for any value that Load cannot read from config.xml.
            CollectTelemetryData = true;
            PromptForIncomingConnections = true;
            // Starts empty, not null, so AvatarImage falls back to drawn initials.
            AvatarBytes = new byte[0];
            Username = string.Empty;

        }
        /// <summary>
        /// Returns an object representation of the avatar bytes stored in the Avatar Bytes property.
        /// </summary>
        [XmlIgnore()]
        public ImageSource AvatarImage
        {
            get
            {
                // Built again on every read. With no username, the initials show "?".
                return ObjectToBytes.BytesToAvatar(this.AvatarBytes, this.Username);
            }
        }

        /// <summary>
        /// Loads the LocalSettings and deserialize the properties into the instance of LocalSettings
        /// </summary>
        public void Load()
        {
            var configFilePath = System.IO.Path.Combine(GetConfigFolder(), "config.xml");
            if (File.Exists(configFilePath))
            {
                byte[] objectBytes = new byte[]{};
                try
                {
                    if (File.Exists(configFilePath))
                    {
                        objectBytes = File.ReadAllBytes(configFilePath);
                    }

                    // A corrupt or unreadable file throws, and the catch below swallows it, so the
                    // current values stay.
                    var newSettings = ObjectToBytes.FromBytes(objectBytes, typeof(LocalSettings)) as LocalSettings;

                    if (newSettings != null)
                    {
                        // Properties are copied one at a time onto this instance so that existing
                        // references to it stay valid. A new persisted property must be added here
                        // too.
                        this.CollectTelemetryData = newSettings.CollectTelemetryData;
                        this.AllowRemoteKeyboardMouse = newSettings.AllowRemoteKeyboardMouse;
                        this.AvatarBytes = newSettings.AvatarBytes;
                        this.Username = newSettings.Username;
                        this.PromptForIncomingConnections = newSettings.PromptForIncomingConnections;
                    }

                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Creates the folder under the roaming application data folder if it does not exist yet,
        /// so Save can write without checking.
        /// </summary>
        private string GetConfigFolder()
        {
            var appdatafolder = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "UniteConfig");

            if ((!Directory.Exists(appdatafolder)))
            {
                Directory.CreateDirectory(appdatafolder);
            }

            return appdatafolder;
        }

        /// <summary>
        /// Serializes all the LocalSettings and stores it to disk.
        /// </summary>
        public void Save()
        {
            var configFilePath = System.IO.Path.Combine(GetConfigFolder(), "config.xml");

            // Serialization and write errors both reach the caller, so a failed save is not
            // taken for a saved one.
            var bytes = ObjectToBytes.ToBytes(this);

            File.WriteAllBytes(configFilePath, bytes);
        }

    }
}
