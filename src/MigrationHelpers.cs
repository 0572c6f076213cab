/*
 * Converts timesheets read from the source database into target Timesheet objects, carrying over
 * saved date range, report, display and column settings. ExportTimesheets maps each source record
 * through map, which rewrites the selected columns via getColumns. Each column is tried first as a
 * timeline-field reference, then as a plain timeline id, using the lookups in MigrationInfo.
 * Columns matching neither are dropped.
 */
using Shared.Storage.Timesheets;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ManicTime.Client.Win.Migrator.CommandLineParsing;
using ManicTime.Client.Win.Migrator.Commands.Migrate;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Timesheets;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Core;

internal static class MigrationHelpers
{
	public static Timesheet[] ExportTimesheets(SourceDatabaseReader source, MigrationInfo migrationInfo, System.Threading.CancellationToken cancellationToken)
	{
		return source
			.ReadTimeSheets(cancellationToken)
			.Select(x => map(x, migrationInfo))
			.ToArray();
	}

	private static Timesheet map(SourceTimeSheet timeSheet, MigrationInfo migrationInfo)
	{
		var result = new Timesheet();

		var sourceViewSave = timeSheet.DateRangeViewSave;
		// With no saved view, the date range number passed below is -1; otherwise it is the enum's
		// integer value.
		SourceDateRangeType? dateRangeType = sourceViewSave != null ? sourceViewSave.DateRange : (SourceDateRangeType?)null;
		int? dateRangeNumber = dateRangeType != null ? (int)dateRangeType.Value : (int?)null;

		result.ReportDateRangeNumber((dateRangeNumber.HasValue) ? dateRangeNumber.Value : -1);
		// From and To are passed as null when there is no saved view.
		result.ReportFromDate(timeSheet.DateRangeViewSave?.From.ToString());
		result.ReportToDate(timeSheet.DateRangeViewSave?.To.ToString());


		result.ReportEntireSeries(timeSheet.IsEntireSeries);
		result.ReportInterval(timeSheet.Report.Interval);
		result.ResultRows(timeSheet.Report.ResultRows);
		result.ExcludedLabels(string.Join(Environment.NewLine, timeSheet.Report.ExcludedLabels));
		// Columns that cannot be converted are left out, so this list may be shorter than the
		// source list.
		result.SelectedColumns(string.Join(Environment.NewLine, getColumns(timeSheet.Columns.SelectedColumns, migrationInfo)));
		result.RowsSorting(timeSheet.Display.RowsSorting);
		result.ShowActivityTime(timeSheet.Display.ShowActivityTime);
		result.ShowTimelineTime(timeSheet.Display.ShowTimelineTime);
		result.ShowTimelineTimePercentage(timeSheet.Display.ShowTimelineTimePercentage);
		result.ShowTimelineTimePercentageWithConversion(timeSheet.ShowTimelineTimePercentageWithConversion);
		result.ShowWorkTime(timeSheet.ShowWorkTime);
		result.GroupByRows(timeSheet.GroupByRows);
		result.Title(timeSheet.Title);
		result.IsBuiltIn(false);

		return result;
	}

	private static IEnumerable<string> getColumns(string[] columns, MigrationInfo migrationInfo)
	{
		foreach (string column in columns)
		{
			string value;

			// The field form is tried first, and a column matching neither form yields nothing.
			if (tryGetTimelineFieldColumn(column, migrationInfo, out value) || tryGetTimelineColumn(column, migrationInfo, out value))
			{
				yield return value;
			}
		}
	}

	private static bool tryGetTimelineFieldColumn(string snippet, MigrationInfo migrationInfo, out string value)
	{
		int sourceTimelineId;
		string keyName;
		value = null;

		if (!snippet.Contains('-'))
		{
			return false;
		}

		// A snippet such as "5-Project" splits into "5" and "Project"; a name containing another
		// hyphen gives three parts and is rejected.
		string[] values = snippet.Split(new[] { '-' });

		if (values.Length != 2)
		{
			return false;
		}

		if (!int.TryParse(values[0], out sourceTimelineId))
		{
			return false;
		}

		if (!migrationInfo.TimelineKeys.TryGetValue(sourceTimelineId, out keyName))
		{
			return false;
		}

		string viewName = values[1];
		value = viewName;

		// If any view timeline already uses this field name, this returns false. The caller then
		// tries the whole snippet as a plain id, which fails to parse because of the hyphen.
		if (migrationInfo.ViewTimelines.Values.Any(x => x.FieldName == viewName))
		{
			return false;
		}

		// The result is resource string 34404, then the key name, then resource string 34400, then
		// the field name.
		value = ResourceStrings.GetString(34404) + keyName + ResourceStrings.GetString(34400) + value;

		return true;
	}

	private static bool tryGetTimelineColumn(string snippet, MigrationInfo migrationInfo, out string value)
	{
		int sourceTimelineId;
		value = null;

		if (!int.TryParse(snippet, out sourceTimelineId))
		{
			return false;
		}

		if (!migrationInfo.ViewTimelines.ContainsKey(sourceTimelineId))
		{
			return false;
		}

		ViewTimeline viewTimeline = migrationInfo.ViewTimelines[sourceTimelineId];

		// Hierarchy-key and meta timelines get a prefixed identifier, while any other type uses
		// resource string 34404 plus the timeline name.
		if (viewTimeline.Type == "HierarchyKey")
		{
			value = "hierarchyKeyValue:" + viewTimeline.HierarchyKeyName;
		}
		else if (viewTimeline.Type == "Meta")
		{
			value = "metaValue:" + viewTimeline.FieldName;
		}
		else
		{
			value = ResourceStrings.GetString(34404) + viewTimeline.Name;
		}

		return true;
	}
}
