/*
 * Declares a file-name and icon-index pair, plus three enumerations of object and license kinds.
 */
namespace NorriLix
{
    public struct EmbeddedIconInfo
    {
        public string FileName;
        public int IconIndex;
    }

    public enum Object_Type
    {
        projekt,
        dokument,
        sprawa
    };
    
    public enum LicenseType
    {
        ServerLicence,
        DatabaseLicense,
        UserLicense
    };
}
