/*
 * Holds what the migrator's argument parsing found: the two required directories, the optional
 * source file name and password, any errors, and whether parsing passed. ToString turns the result
 * into console help text.
 */
using System.Collections.Generic;
using System.Text;

namespace ManicTime.Client.Win.Migrator.CommandLineParsing
{
    public class CommandLineParserResult
    {
        public const string Usage = "Usage: ManicTime.Client.Win.Migrator --data-directory <folder holding ManicTime.sdf> --database-directory <work folder> [--source-file-name <file name>] [--password <source database password>]";

        /// <summary>
        /// Null until parsing sets it; after that it is true exactly when Errors is empty.
        /// </summary>
        public bool? IsValid { get; set; }

        public string DataDirectory { get; set; }

        public string DatabaseDirectory { get; set; }

        public string SourceDatabaseFileName { get; set; }

        public string DatabasePassword { get; set; }

        public List<string> Errors { get; } = new List<string>();

        /// <summary>
        /// Each error goes on its own line, then the usage text follows with no trailing newline;
        /// with no errors only the usage text is returned.
        /// </summary>
        public override string ToString()
        {
            var text = new StringBuilder();
            foreach (string error in this.Errors)
            {
                text.AppendLine(error);
            }

            return text.Append(Usage).ToString();
        }
    }
}
