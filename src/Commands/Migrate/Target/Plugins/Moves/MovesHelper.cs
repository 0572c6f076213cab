/*
 * Maps a source Moves timeline's text data to target properties refreshTime and fromDate, copied
 * unchanged.
 */
using System.Collections.Generic;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.Moves;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Plugins.Moves
{
    public static class MovesHelper
    {
        /// <summary>
        /// Returns true whenever it returns; the values are not checked.
        /// </summary>
        public static bool MigrateTargetValues(string textData, out Dictionary<string, object> properties)
        {
            var sourceMovesData = MovesTextData.Deserialize(textData);
            var propertiesLocal = new Dictionary<string, object>();
            propertiesLocal.Add("refreshTime", sourceMovesData.RefreshTime);
            propertiesLocal.Add("fromDate", sourceMovesData.FromDate);

            properties = propertiesLocal;
            return true;
        }
    }
}
