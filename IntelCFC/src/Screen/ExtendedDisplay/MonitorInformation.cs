namespace Intel.CFC.Screen.ExtendedDisplay
{
    /// <summary>
    /// One monitor: its name, where it stands on the desktop, and what kind it is.
    /// </summary>
    public class MonitorInformation
    {
        public string DeviceName { get; set; }
        public MonitorCoordinates MonitorCoordinates { get; set; }
        public bool IsPrimary { get; set; }
        public bool IsVirtualExtendedDisplay { get; set; }
    }

    /// <summary>
    /// A monitor's edges in desktop pixels.
    /// </summary>
    public class MonitorCoordinates
    {
        public int Top { get; set; }
        public int Left { get; set; }
        public int Bottom { get; set; }
        public int Right { get; set; }
    }
}
