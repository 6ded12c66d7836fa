/*
 * Holds the details of a screen-share event: the monitor being shared, the application processes,
 * the streamer type, the sharing mode and a remote screen id. The parameterless constructor gives
 * an empty application list and a remote screen id of -1. ToString builds a one-line diagnostic
 * summary that prints " NULL " wherever the monitor, its coordinates or the application list is
 * missing.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Intel.CFC.Interfaces;
using Intel.CFC.Screen.ExtendedDisplay;

namespace Intel.CFC.Screen
{
    public class ShareEventArgs : EventArgs
    {
        public MonitorInformation SharingMonitor { get; set; }
        /// <summary>
        /// XmlSerializer cannot serialize interface-typed members such as List&lt;IProcess&gt;, so
        /// this list is skipped when the object is written to or read from XML.
        /// </summary>
        [XmlIgnore]
        public List<IProcess> SharingApplications { get; set; }
        public StreamerType StreamerType { get; set; }

        public SharingMode SharingMode { get; set; }
        public int RemoteScreenId { get; set; }

        public bool Flag { get; set; }
        public bool IsPresentAnApp { get; set; }

        /// <summary>
        /// Stores each argument as given, with no null checks. StreamerType, Flag and
        /// IsPresentAnApp keep their default values.
        /// </summary>
        public ShareEventArgs(MonitorInformation sharingMonitor, List<IProcess> sharingApplications, SharingMode sharingMode, int remoteScreenId)
        {
            SharingMonitor = sharingMonitor;
            SharingApplications = sharingApplications;
            SharingMode = sharingMode;
            RemoteScreenId = remoteScreenId;
        }

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to rebuild the object. The list
        /// starts empty so callers can add to it without a null check.
        /// </summary>
        public ShareEventArgs()
        {
            SharingApplications = new List<IProcess>();
            RemoteScreenId = -1;
        }

        /// <summary>
        /// Each coordinate is printed only when both SharingMonitor and MonitorCoordinates are
        /// non-null. Applications appear as a count, not by name.
        /// </summary>
        public override string ToString()
        {
            return "Sharing Monitor: " + (SharingMonitor == null ? " NULL " : SharingMonitor.DeviceName) + 
                "Sharing Monitor Top: " + (SharingMonitor != null && SharingMonitor.MonitorCoordinates != null
                                          ? SharingMonitor.MonitorCoordinates.Top.ToString()
                                          : " NULL ") + 
                "Sharing Monitor Left: " + (SharingMonitor != null && SharingMonitor.MonitorCoordinates != null
                                          ? SharingMonitor.MonitorCoordinates.Left.ToString()
                                          : " NULL ") +
                "Sharing Monitor Bottom: " + (SharingMonitor != null && SharingMonitor.MonitorCoordinates != null
                                          ? SharingMonitor.MonitorCoordinates.Bottom.ToString()
                                          : " NULL ") +
                "Sharing Monitor Right: " + (SharingMonitor != null && SharingMonitor.MonitorCoordinates != null
                                          ? SharingMonitor.MonitorCoordinates.Right.ToString()
                                          : " NULL ") +
                "Sharing Monitor: " + (SharingMonitor == null ? " NULL " : SharingMonitor.DeviceName) +
                "Sharing Mode: " + SharingMode.ToString() +
                "Sharing Applications (count): " + (SharingApplications == null
                                                   ? " NULL "
                                                   : SharingApplications.Count.ToString());
        }
    }
}
