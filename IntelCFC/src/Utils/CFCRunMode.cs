namespace Intel.CFC.Utils
{
    /// <summary>
    /// Enterprise works with the enterprise servers; StandAlone works without them, from the
    /// default stand-alone values.
    /// </summary>
    public enum CFCRunMode
    {
        Enterprise,
        StandAlone
    }
}
