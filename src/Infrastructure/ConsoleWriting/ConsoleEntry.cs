/*
 * Represents one line of console output as an error, info or progress entry, and maps each kind to
 * its display text and color.
 */
namespace ManicTime.Client.Win.Migrator.Infrastructure.ConsoleWriting
{
    public class ConsoleEntry
    {
        /// <summary>
        /// The private constructor lets only the nested classes derive, so the type checks below
        /// see just these three kinds.
        /// </summary>
        private ConsoleEntry()
        {
        }

        /// <summary>
        /// Any entry that is neither Error nor Info is cast to Progress, so Progress(42) shows as
        /// "42 %".
        /// </summary>
        public string Text => this is Error error ? error.Message : this is Info info ? info.Message : $"{((Progress)this).Value} %";

        public System.ConsoleColor GetColor() => this is Error ? System.ConsoleColor.Red : this is Progress ? System.ConsoleColor.DarkGray : System.ConsoleColor.Gray;

        public class Error : ConsoleEntry
        {
            public string Message { get; }

            public Error(string message)
            {
                this.Message = message;
            }
        }

        public class Info : ConsoleEntry
        {
            public string Message { get; }

            public Info(string message)
            {
                this.Message = message;
            }
        }

        public class Progress : ConsoleEntry
        {
            public int Value { get; }

            public Progress(int value)
            {
                this.Value = value;
            }
        }
    }
}
