namespace ClassDefinitions
{
    /// <summary>
    /// What a message is about.
    /// </summary>
    public enum TypeOfMessage
    {
        ToSite,
        Grade,
        DigPilotUpdates
    }
}
