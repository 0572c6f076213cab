/*
 * Mutable settings classes describing a saved timesheet view read during migration.
 * SourceTimeSheet is the root and holds nested objects for date range, columns, timeline
 * selection, rounding, report, selected columns and display options. No setter validates or copies
 * its value, so arrays and nested objects are shared by reference, and each nested property stays
 * null until assigned. TotalType and RoundingOption come from the shared timesheet namespace
 * imported here.
 */
using Oblatix.ManicTime.Shared.TimeSheet;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Timesheets {
    /// <summary>
    /// Root of a saved view. The field-backed properties and the auto properties behave the same
    /// way, storing whatever is assigned with no side effects.
    /// </summary>
    public class SourceTimeSheet {
        
        private SourceDateRangeViewSave _dateRangeViewSave;
        private TotalType _totalByViewSave;
        private SourceColumnsViewSave _columnsViewSave;
        private SourceTimelineSelectViewSave _timelineSelectViewSave;
        private SourceRoundViewSave _roundViewSave;
        private string _filter;
        private bool _useTimeFormat;
        /// <summary>
        /// Name and NameTranslationKey are separate strings, and nothing here derives one from the
        /// other.
        /// </summary>
        private string _name;
        private string _nameTranslationKey;
        public SourceDateRangeViewSave DateRangeViewSave
        {
            get { return _dateRangeViewSave; }
            set { _dateRangeViewSave = value; }
        }

        public TotalType TotalByViewSave
        {
            get { return _totalByViewSave; }
            set { _totalByViewSave = value; }
        }

        public SourceColumnsViewSave ColumnsViewSave
        {
            get { return _columnsViewSave; }
            set { _columnsViewSave = value; }
        }

        public SourceTimelineSelectViewSave TimelineSelectViewSave
        {
            get { return _timelineSelectViewSave; }
            set { _timelineSelectViewSave = value; }
        }

        public SourceRoundViewSave RoundViewSave
        {
            get { return _roundViewSave; }
            set { _roundViewSave = value; }
        }

        public string Filter
        {
            get { return _filter; }
            set { _filter = value; }
        }

        public bool UseTimeFormat
        {
            get { return _useTimeFormat; }
            set { _useTimeFormat = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string NameTranslationKey
        {
            get { return _nameTranslationKey; }
            set { _nameTranslationKey = value; }
        }

        /// <summary>
        /// This is held as an int, not a bool, and the code puts no range on it.
        /// </summary>
        public int IsEntireSeries { get; set; }

        public SourceReportViewSave Report { get; set; }

        public SourceSelectedColumnsViewSave Columns { get; set; }

        public SourceDisplayViewSave Display { get; set; }

        /// <summary>
        /// This sits at root level beside Display.ShowTimelineTimePercentage, and nothing here
        /// links the two values.
        /// </summary>
        public bool ShowTimelineTimePercentageWithConversion { get; set; }

        public bool ShowWorkTime { get; set; }

        public bool GroupByRows { get; set; }

        /// <summary>
        /// Title is stored independently of Name.
        /// </summary>
        public string Title { get; set; }
    }

    /// <summary>
    /// Controls whether comment columns and all-zero columns are shown. ColumnTypes holds raw ints
    /// with no mapping to names here.
    /// </summary>
    public class SourceColumnsViewSave
    {
        private bool _includeComments;
        private bool _hideZeroResultColumns;
        private int[] _columnTypes;

        public bool IncludeComments
        {
            get { return _includeComments; }
            set { _includeComments = value; }
        }

        public bool HideZeroResultColumns
        {
            get { return _hideZeroResultColumns; }
            set { _hideZeroResultColumns = value; }
        }

        public int[] ColumnTypes
        {
            get { return _columnTypes; }
            set { _columnTypes = value; }
        }
    }

    /// <summary>
    /// From and To are plain ints, with no check that From is at most To.
    /// </summary>
    public class SourceDateRangeViewSave
    {
        private SourceDateRangeType _dateRangeType;
        private int _from;
        private int _to;

        public SourceDateRangeType DateRangeType
        {
            get { return _dateRangeType; }
            set { _dateRangeType = value; }
        }

        public int From
        {
            get { return _from; }
            set { _from = value; }
        }

        public int To
        {
            get { return _to; }
            set { _to = value; }
        }

        /// <summary>
        /// Read-only alias of DateRangeType, so both names always return the same value.
        /// </summary>
        public SourceDateRangeType DateRange => DateRangeType;
    }

    /// <summary>
    /// RoundingPrecision and RoundingOption are stored even when EnableRounding is false, and
    /// nothing in this class applies them.
    /// </summary>
    public class SourceRoundViewSave
    {
        private bool _enableRounding;
        private int _roundingPrecision;
        private RoundingOption _roundingOption;
        private bool _neverRoundToZero;

        public bool EnableRounding
        {
            get { return _enableRounding; }
            set { _enableRounding = value; }
        }

        public int RoundingPrecision
        {
            get { return _roundingPrecision; }
            set { _roundingPrecision = value; }
        }

        public RoundingOption RoundingOption
        {
            get { return _roundingOption; }
            set { _roundingOption = value; }
        }

        public bool NeverRoundToZero
        {
            get { return _neverRoundToZero; }
            set { _neverRoundToZero = value; }
        }
    }

    /// <summary>
    /// Timeline identifiers are stored as strings, and both null and empty arrays are accepted.
    /// </summary>
    public class SourceTimelineSelectViewSave
    {
        private string[] _selectedTimelines;

        public string[] SelectedTimelines
        {
            get { return _selectedTimelines; }
            set { _selectedTimelines = value; }
        }
    }

    /// <summary>
    /// ExcludedLabels may be null, and Interval and ResultRows are unchecked ints.
    /// </summary>
    public class SourceReportViewSave
    {
        public int Interval { get; set; }

        public int ResultRows { get; set; }

        public string[] ExcludedLabels { get; set; }
    }

    public class SourceSelectedColumnsViewSave
    {
        // Column keys: "<timeline id>-<view name>" or "<view timeline id>".
        public string[] SelectedColumns { get; set; }
    }

    /// <summary>
    /// ShowTimelineTime is an int, while ShowTimelineTimePercentage is a bool.
    /// </summary>
    public class SourceDisplayViewSave
    {
        public int RowsSorting { get; set; }

        public bool ShowActivityTime { get; set; }

        public int ShowTimelineTime { get; set; }

        public bool ShowTimelineTimePercentage { get; set; }
    }
}
