// Stands in for SharePoint 2007: timer jobs and their schedules (<JobDefinition> of a <WebApplication>, its <Schedule Type="Minute|Hourly|Daily|Weekly|Monthly|Yearly">).
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.SharePoint.Administration
{
    public enum SPJobLockType { None, ContentDatabase, Job }

    public partial class SPJobDefinition
    {
        internal XElement Xml { get; }
        readonly XElement application;
        SPJobDefinition(XElement job) { Xml = job; application = job.Parent; }
        internal static SPJobDefinition Get(XElement job) => StandInFarm.Wrap(job, e => new SPJobDefinition(e));

        // a new job lives outside the farm until Update adds it to its web application
        public SPJobDefinition(string name, SPWebApplication webApplication, SPServer server, SPJobLockType lockType)
        {
            Xml = new XElement("JobDefinition", new XAttribute("Name", name), new XAttribute("LockType", lockType), new XAttribute("Server", server?.Name ?? ""));
            Xml.Id();
            Xml.AddAnnotation(this);
            application = webApplication.Xml;
        }

        public Guid Id => Xml.Id();
        public string Name => Xml.Attr("Name");
        public string Title => Xml.Attr("Title") ?? Name;
        public DateTime LastRunTime => DateTime.TryParse(Xml.Attr("LastRunTime"), CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime t) ? t : DateTime.MinValue;

        public SPSchedule Schedule
        {
            get => SPSchedule.Get(Xml.Element("Schedule"));
            set { Xml.Elements("Schedule").Remove(); Xml.Add(value.Xml); }
        }

        // running the job records when it ran
        public virtual void Execute(Guid targetInstanceId) => Xml.SetAttributeValue("LastRunTime", DateTime.Now.ToString("s", CultureInfo.InvariantCulture));

        public void Update(bool ensure)
        {
            // The ensure argument is ignored: a job not yet in the farm is added to its web
            // application, and one already there is left as it is, because its setters have
            // already written to the XML.
            if (Xml.Parent == null) application.Add(Xml);
        }

        public void Delete() => Xml.Remove();
    }

    public partial class SPJobDefinitionCollection : SPBaseCollection
    {
        readonly XElement application;
        internal SPJobDefinitionCollection(XElement application) { this.application = application; }
        internal override IEnumerable Objects() => application.Elements("JobDefinition").Select(SPJobDefinition.Get);

        public SPJobDefinition this[Guid id] => SPJobDefinition.Get(application.Elements("JobDefinition").FirstOrDefault(j => j.IsId(id)));
    }

    public partial class SPWebApplication
    {
        public SPJobDefinitionCollection JobDefinitions => new SPJobDefinitionCollection(Xml);
    }
}

namespace Microsoft.SharePoint
{
    public abstract partial class SPSchedule
    {
        internal XElement Xml { get; }
        internal SPSchedule(XElement schedule) { Xml = schedule; }
        protected SPSchedule(string type) { Xml = new XElement("Schedule", new XAttribute("Type", type)); Xml.AddAnnotation(this); }

        internal static SPSchedule Get(XElement schedule) => StandInFarm.Wrap<SPSchedule>(schedule, e =>
        {
            switch (e.Attr("Type"))
            {
                case "Minute": return new SPMinuteSchedule(e);
                case "Hourly": return new SPHourlySchedule(e);
                case "Daily": return new SPDailySchedule(e);
                case "Weekly": return new SPWeeklySchedule(e);
                case "Monthly": return new SPMonthlySchedule(e);
                case "Yearly": return new SPYearlySchedule(e);
                default: throw new FormatException("Unknown schedule type '" + e.Attr("Type") + "'.");
            }
        });

        internal int Get(string name) => Xml.Int(name);
        internal void Set(string name, int value) => Xml.SetAttributeValue(name, value);
    }

    public partial class SPMinuteSchedule : SPSchedule
    {
        internal SPMinuteSchedule(XElement schedule) : base(schedule) { }
        public SPMinuteSchedule() : base("Minute") { }
        public int BeginSecond { get => Get("BeginSecond"); set => Set("BeginSecond", value); }
        public int EndSecond { get => Get("EndSecond"); set => Set("EndSecond", value); }
        public int Interval { get => Get("Interval"); set => Set("Interval", value); }
    }

    public partial class SPHourlySchedule : SPSchedule
    {
        internal SPHourlySchedule(XElement schedule) : base(schedule) { }
        public SPHourlySchedule() : base("Hourly") { }
        public int BeginMinute { get => Get("BeginMinute"); set => Set("BeginMinute", value); }
        public int EndMinute { get => Get("EndMinute"); set => Set("EndMinute", value); }
    }

    public partial class SPDailySchedule : SPSchedule
    {
        internal SPDailySchedule(XElement schedule) : base(schedule) { }
        public SPDailySchedule() : base("Daily") { }
        public int BeginHour { get => Get("BeginHour"); set => Set("BeginHour", value); }
        public int BeginMinute { get => Get("BeginMinute"); set => Set("BeginMinute", value); }
        public int BeginSecond { get => Get("BeginSecond"); set => Set("BeginSecond", value); }
        public int EndHour { get => Get("EndHour"); set => Set("EndHour", value); }
        public int EndMinute { get => Get("EndMinute"); set => Set("EndMinute", value); }
        public int EndSecond { get => Get("EndSecond"); set => Set("EndSecond", value); }
    }

    public partial class SPWeeklySchedule : SPSchedule
    {
        /// <summary>
        /// This schedule and the monthly and yearly ones have no public constructor and no
        /// properties here, so they can only be read from farm XML; SharePoint's classes of these
        /// kinds have public constructors and begin and end properties.
        /// </summary>
        internal SPWeeklySchedule(XElement schedule) : base(schedule) { }
    }

    public partial class SPMonthlySchedule : SPSchedule
    {
        internal SPMonthlySchedule(XElement schedule) : base(schedule) { }
    }

    public partial class SPYearlySchedule : SPSchedule
    {
        internal SPYearlySchedule(XElement schedule) : base(schedule) { }
    }
}
