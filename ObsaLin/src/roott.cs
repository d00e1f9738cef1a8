/// <summary>
/// The first argument that the forms hand to StringRepository.GetString, which hides the forms'
/// own strings. It carries nothing: StringRepository returns an empty string whatever it is given.
/// </summary>
public static class roott
{
    public static object orr
    {
        get { return null; }
    }
}
