namespace ClassDefinitions
{
    /// <summary>
    /// The installation files that can be exported from the cloud database.
    /// </summary>
    public enum InstallationFileType
    {
        UserGuide,
        DemonstrationVersion,
        DigPilotOffice
    }
}
