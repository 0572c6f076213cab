// Stands in for the maker's TempFileHandler (Oblatix.ManicTime.Shared). The program only asks it for the name of a
// work file to be placed in the database directory, so it hands back the bare file name.
using System.IO;

namespace Oblatix.ManicTime.Shared
{
    public class TempFileHandler
    {
        public string GetTempFileFromEmbeddedResource(string fileName) => Path.GetFileName(fileName);
    }
}
