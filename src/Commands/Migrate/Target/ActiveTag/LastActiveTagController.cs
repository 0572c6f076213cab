/*
 * Holds the name of the tag controller last active; it is given at construction and stays
 * settable.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.ActiveTag
{
    public class LastActiveTagController
    {
        public string ActiveController { get; set; }

        public LastActiveTagController(string activeController)
        {
            this.ActiveController = activeController;
        }
    }
}
