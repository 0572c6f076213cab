// Stands in for the maker's timesheet store (Shared.Storage.Timesheets): a timesheet filled through setter-style
// methods and saved as one document.
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Shared.Storage.DocumentDb;

namespace Shared.Storage.Timesheets
{
    [JsonObject(MemberSerialization.OptIn)]
    public class Timesheet
    {
        [JsonProperty] private int reportDateRangeNumber;
        [JsonProperty] private string reportFromDate;
        [JsonProperty] private string reportToDate;
        [JsonProperty] private int reportEntireSeries;
        [JsonProperty] private int reportInterval;
        [JsonProperty] private int resultRows;
        [JsonProperty] private string excludedLabels;
        [JsonProperty] private string selectedColumns;
        [JsonProperty] private int rowsSorting;
        [JsonProperty] private bool showActivityTime;
        [JsonProperty] private int showTimelineTime;
        [JsonProperty] private bool showTimelineTimePercentage;
        [JsonProperty] private bool showTimelineTimePercentageWithConversion;
        [JsonProperty] private bool showWorkTime;
        [JsonProperty] private bool groupByRows;
        [JsonProperty] private string title;
        [JsonProperty] private bool isBuiltIn;

        public void ReportDateRangeNumber(int value) => reportDateRangeNumber = value;
        public void ReportFromDate(string value) => reportFromDate = value;
        public void ReportToDate(string value) => reportToDate = value;
        public void ReportEntireSeries(int value) => reportEntireSeries = value;
        public void ReportInterval(int value) => reportInterval = value;
        public void ResultRows(int value) => resultRows = value;
        public void ExcludedLabels(string value) => excludedLabels = value;
        public void SelectedColumns(string value) => selectedColumns = value;
        public void RowsSorting(int value) => rowsSorting = value;
        public void ShowActivityTime(bool value) => showActivityTime = value;
        public void ShowTimelineTime(int value) => showTimelineTime = value;
        public void ShowTimelineTimePercentage(bool value) => showTimelineTimePercentage = value;
        public void ShowTimelineTimePercentageWithConversion(bool value) => showTimelineTimePercentageWithConversion = value;
        public void ShowWorkTime(bool value) => showWorkTime = value;
        public void GroupByRows(bool value) => groupByRows = value;
        public void Title(string value) => title = value;
        public void IsBuiltIn(bool value) => isBuiltIn = value;
    }

    public class TimesheetDatabase
    {
        private readonly DocumentDatabase documentDatabase;

        public TimesheetDatabase(DocumentDatabase documentDatabase)
        {
            this.documentDatabase = documentDatabase;
            documentDatabase.Configure(DocumentConfiguration.Create<Timesheet>());
        }

        public Task SaveTimesheetAsync(Timesheet timesheet, CancellationToken cancellationToken) => documentDatabase.CreateAsync(timesheet, cancellationToken);
    }
}
