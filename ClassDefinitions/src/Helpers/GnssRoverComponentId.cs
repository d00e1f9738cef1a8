namespace DigPilot.GnssPositioning
{
    /// <summary>
    /// The parts of a GNSS rover that take a firmware upgrade.
    /// </summary>
    public enum GnssRoverComponentId
    {
        Receiver,
        Radio,
        Controller
    }
}
