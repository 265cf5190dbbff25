using System;

namespace MOSSControls
{
    /// <summary>
    /// Values typed into the input dialog to find an object: a title (or an id in text form),
    /// an integer id or a unique id.
    /// </summary>
    public class HelperContainerBase
    {
        private string title;
        private int id;
        private Guid uniqueId = Guid.Empty;

        public HelperContainerBase()
        {
        }

        public HelperContainerBase(string Title, int Id)
        {
            title = Title;
            id = Id;
        }

        public HelperContainerBase(string Title, int Id, Guid UniqueId)
            : this(Title, Id)
        {
            uniqueId = UniqueId;
        }

        public string Title { get { return title; } set { title = value; } }
        public int Id { get { return id; } set { id = value; } }
        public Guid UniqueId { get { return uniqueId; } set { uniqueId = value; } }
    }

    /// <summary>
    /// Item ids typed into the input dialog, separated by commas or new lines.
    /// </summary>
    public class HelperContainerItemsSearch
    {
        private string ids;

        public HelperContainerItemsSearch()
        {
        }

        public HelperContainerItemsSearch(string Ids)
        {
            ids = Ids;
        }

        public string Ids { get { return ids; } set { ids = value; } }
    }

    /// <summary>
    /// A timer job's schedule as edited in the input dialog. Minute schedules keep seconds in
    /// Begin and End, hourly schedules keep minutes there, and daily schedules use the hour,
    /// minute and second fields.
    /// </summary>
    public class HelperContainerJobDefinition
    {
        public enum JobSchedulerTypeEnum
        {
            Minute,
            Hourly,
            Daily,
            Weekly,
            Monthly,
            Yearly
        }

        private string lastRun;
        private string assemblyQualifiedName;
        private JobSchedulerTypeEnum schedulerType;
        private int begin;
        private int end;
        private int interval;
        private int beginHour;
        private int beginMinute;
        private int beginSecond;
        private int endHour;
        private int endMinute;
        private int endSecond;

        public HelperContainerJobDefinition()
        {
        }

        public string LastRun { get { return lastRun; } set { lastRun = value; } }
        public string AssemblyQualifiedName { get { return assemblyQualifiedName; } set { assemblyQualifiedName = value; } }
        public JobSchedulerTypeEnum SchedulerType { get { return schedulerType; } set { schedulerType = value; } }
        public int Begin { get { return begin; } set { begin = value; } }
        public int End { get { return end; } set { end = value; } }
        public int Interval { get { return interval; } set { interval = value; } }
        public int BeginHour { get { return beginHour; } set { beginHour = value; } }
        public int BeginMinute { get { return beginMinute; } set { beginMinute = value; } }
        public int BeginSecond { get { return beginSecond; } set { beginSecond = value; } }
        public int EndHour { get { return endHour; } set { endHour = value; } }
        public int EndMinute { get { return endMinute; } set { endMinute = value; } }
        public int EndSecond { get { return endSecond; } set { endSecond = value; } }
    }

    /// <summary>
    /// The principal to look for in a permission scan, and how deep the scan goes.
    /// </summary>
    public class HelperContainerPrincipalScan
    {
        private string principal;
        private bool allowSubsiteScan;
        private bool allowFolderScan;
        private bool allowItemScan;
        private bool allowItemScanMemebrshipGroup;

        public HelperContainerPrincipalScan(bool AllowSubsiteScan, bool AllowFolderScan, bool AllowItemScan, bool AllowItemScanMemebrshipGroup)
        {
            allowSubsiteScan = AllowSubsiteScan;
            allowFolderScan = AllowFolderScan;
            allowItemScan = AllowItemScan;
            allowItemScanMemebrshipGroup = AllowItemScanMemebrshipGroup;
        }

        public string Principal { get { return principal; } set { principal = value; } }
        public bool AllowSubsiteScan { get { return allowSubsiteScan; } set { allowSubsiteScan = value; } }
        public bool AllowFolderScan { get { return allowFolderScan; } set { allowFolderScan = value; } }
        public bool AllowItemScan { get { return allowItemScan; } set { allowItemScan = value; } }
        public bool AllowItemScanMemebrshipGroup { get { return allowItemScanMemebrshipGroup; } set { allowItemScanMemebrshipGroup = value; } }
    }
}
