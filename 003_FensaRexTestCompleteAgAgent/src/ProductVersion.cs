/*
 * Holds the product version components as string constants.
 */
using FensaRex.TestComplete.AgAgent.Core;
using FensaRex.TestComplete.AgAgent.Core.Reflection;
using FensaRex.TestComplete.AgAgent.UI.CustomControls;

internal static class ProductVersion
{
    public const string VER_MAJOR = "14";
    public const string VER_MINOR = "61";
    public const string VER_RELEASE = "294";
    public const string VER_BUILD = "7";
}
