/// <summary>
/// Four string constants that split a version number into major, minor, release and build parts.
/// </summary>
internal static class ProductVersion
{
    public const string VER_MAJOR = "14";
    public const string VER_MINOR = "61";
    public const string VER_RELEASE = "294";
    public const string VER_BUILD = "7";
}
