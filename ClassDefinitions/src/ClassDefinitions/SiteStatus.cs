namespace ClassDefinitions
{
    /// <summary>
    /// How far work on a site has come.
    /// </summary>
    public enum SiteStatus
    {
        Active,
        Paused,
        Finished
    }
}
