namespace ClassDefinitions
{
    /// <summary>
    /// The role of a user; UserEditForm sets the default access rights from it.
    /// </summary>
    public enum UserType
    {
        RootAdmin,
        CompanyAdmin,
        User,
        SjemkManeger,
        Operator,
        Guest
    }
}
