// Stands in for SharePoint Server 2007 search administration: managed properties, content sources and scopes, read from
// the farm file's <Search> element (<ManagedProperty Name/>, <ContentSource Name/>, <Scope Name/>).
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Microsoft.SharePoint;

namespace Microsoft.Office.Server.Search.Administration
{
    public partial class SearchContext
    {
        internal SPSite Site { get; }
        SearchContext(SPSite site) { Site = site; }

        /// <summary>
        /// The site is kept but plays no part in Elements, which always reads the farm-wide Search
        /// element; SharePoint resolves the context from the shared services provider of the site's
        /// web application.
        /// </summary>
        public static SearchContext GetContext(SPSite site) => new SearchContext(site);

        internal IEnumerable<XElement> Elements(string name) => StandInFarm.Root.Elements("Search").Elements(name);
    }

    public partial class Schema
    {
        readonly SearchContext context;
        public Schema(SearchContext context) { this.context = context; }

        public ManagedPropertyCollection AllManagedProperties =>
            new ManagedPropertyCollection(context.Elements("ManagedProperty").Select(e => StandInFarm.Wrap(e, x => new ManagedProperty(x))));
    }

    public partial class ManagedPropertyCollection : IEnumerable<ManagedProperty>
    {
        readonly List<ManagedProperty> properties;
        internal ManagedPropertyCollection(IEnumerable<ManagedProperty> properties) { this.properties = properties.ToList(); }
        public IEnumerator<ManagedProperty> GetEnumerator() => properties.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class ManagedProperty
    {
        internal XElement Xml { get; }
        internal ManagedProperty(XElement property) { Xml = property; }
        public string Name => Xml.Attr("Name");
    }

    public partial class Content
    {
        readonly SearchContext context;
        public Content(SearchContext context) { this.context = context; }

        public ContentSourceCollection ContentSources =>
            new ContentSourceCollection(context.Elements("ContentSource").Select(e => StandInFarm.Wrap(e, x => new ContentSource(x))));
    }

    public partial class ContentSourceCollection : IEnumerable<ContentSource>
    {
        readonly List<ContentSource> sources;
        internal ContentSourceCollection(IEnumerable<ContentSource> sources) { this.sources = sources.ToList(); }
        public IEnumerator<ContentSource> GetEnumerator() => sources.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class ContentSource
    {
        internal XElement Xml { get; }
        internal ContentSource(XElement source) { Xml = source; }
        public string Name => Xml.Attr("Name");
    }

    public partial class Scopes
    {
        readonly SearchContext context;
        public Scopes(SearchContext context) { this.context = context; }

        public ScopeCollection AllScopes => new ScopeCollection(context.Elements("Scope").Select(e => StandInFarm.Wrap(e, x => new Scope(x))));
    }

    public partial class ScopeCollection : IEnumerable<Scope>
    {
        readonly List<Scope> scopes;
        internal ScopeCollection(IEnumerable<Scope> scopes) { this.scopes = scopes.ToList(); }
        public IEnumerator<Scope> GetEnumerator() => scopes.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class Scope
    {
        internal XElement Xml { get; }
        internal Scope(XElement scope) { Xml = scope; }
        public string Name => Xml.Attr("Name");
    }
}
