/*
 * Empty class with no fields or methods in OBTAVEL.Linker.
 */
namespace OBTAVEL.Linker
{
    public class BundlesSettingsData
    {
    }
}
