// Stands in for SharePoint 2007: the farm, its servers, web applications and content databases (<Farm>, <Server>, <WebApplication>, <ContentDatabase>).
using System;
using System.Collections;
using System.Linq;
using System.Xml.Linq;
using Microsoft.SharePoint.Administration;

namespace Microsoft.SharePoint.Administration
{
    public partial class SPFarm
    {
        internal XElement Xml { get; }
        SPFarm(XElement farm) { Xml = farm; }

        public static SPFarm Local => StandInFarm.Wrap(StandInFarm.Root, e => new SPFarm(e));
        public SPServerCollection Servers => new SPServerCollection(Xml);
        public SPFeatureDefinitionCollection FeatureDefinitions => new SPFeatureDefinitionCollection(Xml);
    }

    public partial class SPServer
    {
        internal XElement Xml { get; }
        SPServer(XElement server) { Xml = server; }
        internal static SPServer Get(XElement server) => StandInFarm.Wrap(server, e => new SPServer(e));

        public string Name => Xml.Attr("Name");
    }

    public partial class SPServerCollection : SPBaseCollection
    {
        readonly XElement farm;
        internal SPServerCollection(XElement farm) { this.farm = farm; }
        internal override IEnumerable Objects() => farm.Elements("Server").Select(SPServer.Get);
    }

    public partial class SPWebService
    {
        readonly XElement farm;
        SPWebService(XElement farm) { this.farm = farm; }

        public static SPWebService ContentService => StandInFarm.Wrap(StandInFarm.Root, e => new SPWebService(e));
        public SPWebApplicationCollection WebApplications => new SPWebApplicationCollection(farm);
    }

    public partial class SPWebApplicationCollection : SPBaseCollection
    {
        readonly XElement farm;
        internal SPWebApplicationCollection(XElement farm) { this.farm = farm; }
        internal override IEnumerable Objects() => farm.Elements("WebApplication").Select(SPWebApplication.Get);
    }

    public partial class SPWebApplication
    {
        internal XElement Xml { get; }
        SPWebApplication(XElement application) { Xml = application; }
        internal static SPWebApplication Get(XElement application) => StandInFarm.Wrap(application, e => new SPWebApplication(e));

        public string Name => Xml.Attr("Name");
        public string DisplayName => Xml.Attr("DisplayName") ?? Name;
        public SPFarm Farm => SPFarm.Local;
        public SPSiteCollection Sites => new SPSiteCollection(Xml);
    }

    public partial class SPSiteCollection : SPBaseCollection
    {
        readonly XElement application;
        internal SPSiteCollection(XElement application) { this.application = application; }
        internal override IEnumerable Objects() => application.Elements("Site").Select(SPSite.Get);
    }

    public partial class SPContentDatabase
    {
        internal XElement Xml { get; }
        SPContentDatabase(XElement database) { Xml = database; }
        internal static SPContentDatabase Get(XElement database) => StandInFarm.Wrap(database, e => new SPContentDatabase(e));

        public Guid Id => Xml.Id();
    }
}

namespace Microsoft.SharePoint
{
    public partial class SPSite
    {
        public SPWebApplication WebApplication => SPWebApplication.Get(Xml.Parent);

        // the web application's database the site names (ContentDatabase="{id}"), else its first one
        public SPContentDatabase ContentDatabase
        {
            get
            {
                XElement database = Xml.Parent.Elements("ContentDatabase").FirstOrDefault(d => Xml.Attr("ContentDatabase") == null || d.IsId(new Guid(Xml.Attr("ContentDatabase"))));
                // Reading this property adds a ContentDatabase element named WSS_Content to the
                // web application when it has none, so a get can change the farm XML; SharePoint's
                // getter creates no database.
                if (database == null) Xml.Parent.AddFirst(database = new XElement("ContentDatabase", new XAttribute("Name", "WSS_Content")));
                return SPContentDatabase.Get(database);
            }
        }
    }
}
