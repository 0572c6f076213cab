// Stands in for the maker's document type names (Oblatix.ManicTime.Shared.DocumentTracking).
namespace Oblatix.ManicTime.Shared.DocumentTracking
{
    public static class DocumentTypes
    {
        public const string WebSite = "ManicTime/WebSite";

        public const string File = "ManicTime/File";
    }
}
