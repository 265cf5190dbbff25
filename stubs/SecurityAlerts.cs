// Stands in for SharePoint 2007: alerts of a web (<Alert ID Title User="user ID" AlertType EventType AlertFrequency Status/> of <Web>).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.SharePoint
{
    public enum SPAlertType { List, Item, Custom }
    public enum SPEventType { Add, Modify, Delete, Discussion, All }
    public enum SPAlertFrequency { Immediate, Daily, Weekly }
    public enum SPAlertStatus { On, Off }

    public partial class SPAlert
    {
        internal XElement Xml { get; }
        SPAlert(XElement alert) { Xml = alert; }
        internal static SPAlert Get(XElement alert) => StandInFarm.Wrap(alert, e => new SPAlert(e));

        /// <summary>
        /// In this stub an alert element without an ID attribute gets a new Guid, written into the
        /// farm XML on first read. A real SharePoint alert always has a stored ID.
        /// </summary>
        public Guid ID => Xml.Id("ID");
        public string Title => Xml.Attr("Title") ?? "";
        public SPAlertType AlertType => Parse<SPAlertType>("AlertType", "List");
        public SPEventType EventType => Parse<SPEventType>("EventType", "All");
        public SPAlertFrequency AlertFrequency => Parse<SPAlertFrequency>("AlertFrequency", "Immediate");
        public SPAlertStatus Status => Parse<SPAlertStatus>("Status", "On");
        public SPUser User => SPUser.Get(Xml.Ancestors("Site").First().Elements("User").FirstOrDefault(u => u.Attr("ID") == Xml.Attr("User")));

        T Parse<T>(string name, string otherwise) => (T)Enum.Parse(typeof(T), Xml.Attr(name) ?? otherwise);
    }

    public partial class SPAlertCollection : SPBaseCollection
    {
        readonly Func<IEnumerable<XElement>> source;
        internal SPAlertCollection(Func<IEnumerable<XElement>> source) { this.source = source; }
        internal override IEnumerable Objects() => source().Select(SPAlert.Get);

        public void Delete(Guid id) => (source().FirstOrDefault(a => a.IsId(id, "ID")) ?? throw new ArgumentException("No alert with the id " + id)).Remove();
    }

    public partial class SPWeb
    {
        public SPAlertCollection Alerts => new SPAlertCollection(() => Xml.Elements("Alert"));
    }

    public partial class SPUser
    {
        // the user's alerts in every web of the site collection
        public SPAlertCollection Alerts => new SPAlertCollection(() => Xml.Parent.Descendants("Alert").Where(a => a.Int("User") == ID));
    }
}
