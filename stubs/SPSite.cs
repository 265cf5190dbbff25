// Stands in for SharePoint 2007: a site collection (<Site> of the farm file).
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.SharePoint
{
    public partial class SPSite : IDisposable
    {
        internal XElement Xml { get; }
        readonly string openedPath;

        internal SPSite(XElement site) { Xml = site; openedPath = site.Attr("Url"); }

        internal static SPSite Get(XElement site) => StandInFarm.Wrap(site, e => new SPSite(e));

        // the web application by the URL's host and port, then its site by the URL's path
        public SPSite(string requestUrl)
        {
            string HostAndPort(string url) => new Uri(url).GetComponents(UriComponents.HostAndPort, UriFormat.Unescaped);
            string requested = HostAndPort(requestUrl);
            openedPath = StandInFarm.PathOf(requestUrl);
            Xml = StandInFarm.Root.Elements("WebApplication")
                .Where(a => string.Equals(HostAndPort(a.Attr("Url")), requested, StringComparison.OrdinalIgnoreCase))
                .Elements("Site").Where(s => StandInFarm.Under(openedPath, s.Attr("Url")))
                .OrderByDescending(s => s.Attr("Url").Length).FirstOrDefault()
                ?? throw new FileNotFoundException("The Web application at " + requestUrl + " could not be found.");
        }

        public SPSite(Guid id)
        {
            Xml = StandInFarm.Sites.FirstOrDefault(s => s.IsId(id))
                ?? throw new FileNotFoundException("The site with the id " + id + " could not be found.");
            openedPath = Xml.Attr("Url");
        }

        public Guid ID => Xml.Id();
        internal string ServerRelativeUrl => Xml.Attr("Url");
        public string Url => StandInFarm.Absolute(Xml, ServerRelativeUrl);
        public SPWeb RootWeb => SPWeb.Get(Xml.Element("Web"));
        public SPWebCollection AllWebs => new SPWebCollection(() => Xml.Descendants("Web"), null);

        // the deepest web at or above the URL the site was opened with
        public SPWeb OpenWeb() => SPWeb.Get(Xml.Descendants("Web").Where(w => StandInFarm.Under(openedPath, w.Attr("Url")))
            .OrderByDescending(w => w.Attr("Url").Length).First());

        /// <summary>
        /// A URL that names no web throws here, while SharePoint's OpenWeb returns a web whose
        /// Exists is false.
        /// </summary>
        public SPWeb OpenWeb(string strUrl)
        {
            string path = strUrl.StartsWith("/") || strUrl.Contains("://") ? StandInFarm.PathOf(strUrl) : StandInFarm.PathOf(StandInFarm.CombineUrl(ServerRelativeUrl, strUrl));
            return SPWeb.Get(Xml.Descendants("Web").FirstOrDefault(w => string.Equals(w.Attr("Url"), path, StringComparison.OrdinalIgnoreCase))
                ?? throw new FileNotFoundException("There is no Web named \"" + path + "\"."));
        }

        public SPWeb OpenWeb(Guid gWebId) => SPWeb.Get(Xml.Descendants("Web").FirstOrDefault(w => w.IsId(gWebId))
            ?? throw new FileNotFoundException("There is no Web with the id " + gWebId + "."));

        public SPRecycleBinItemCollection RecycleBin => new SPRecycleBinItemCollection(Xml, null);
        public void Delete() => Xml.Remove();
        /// <summary>
        /// Does nothing in this stub; SharePoint's SPSite.Dispose releases the unmanaged resources
        /// the site object holds.
        /// </summary>
        public void Dispose() { }
    }
}
