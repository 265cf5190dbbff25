// Stands in for SharePoint 2007: a web's navigation (<Navigation> of <Web> holding <QuickLaunch Id> and <TopNavigationBar Id>,
// whose <NavigationNode Id Title Url IsExternal> elements nest, each with its <Property Key Value/> entries).
using System;
using System.Collections;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.SharePoint.Navigation
{
    public partial class SPNavigation
    {
        internal XElement Xml { get; }
        SPNavigation(XElement navigation) { Xml = navigation; }
        internal static SPNavigation Get(XElement web)
        {
            XElement navigation = web.Element("Navigation");
            if (navigation == null) web.Add(navigation = new XElement("Navigation"));
            return StandInFarm.Wrap(navigation, e => new SPNavigation(e));
        }

        public SPNavigationNodeCollection QuickLaunch => new SPNavigationNodeCollection(Root("QuickLaunch", 1025));
        public SPNavigationNodeCollection TopNavigationBar => new SPNavigationNodeCollection(Root("TopNavigationBar", 1002));

        public SPNavigationNode GetNodeById(int id) => SPNavigationNode.Get(Xml.Descendants().FirstOrDefault(n => n.Attribute("Id") != null && n.Int("Id") == id));

        XElement Root(string name, int id)
        {
            XElement root = Xml.Element(name);
            if (root == null) Xml.Add(root = new XElement(name, new XAttribute("Id", id)));
            return root;
        }

        internal int NextId() => Xml.Descendants().Select(n => n.Int("Id")).DefaultIfEmpty(0).Max() + 1;
    }

    public partial class SPNavigationNode
    {
        internal XElement Xml { get; }
        Hashtable properties;
        SPNavigationNode(XElement node) { Xml = node; }
        internal static SPNavigationNode Get(XElement node) => StandInFarm.Wrap(node, e => new SPNavigationNode(e));

        // a new node joins the navigation when it is added to a collection
        public SPNavigationNode(string title, string url, bool isExternal)
        {
            Xml = new XElement("NavigationNode", new XAttribute("Title", title ?? ""), new XAttribute("Url", url ?? ""));
            Xml.SetFlag("IsExternal", isExternal);
            Xml.AddAnnotation(this);
        }

        public int Id => Xml.Int("Id");
        public string Title { get => Xml.Attr("Title") ?? ""; set => Xml.SetAttributeValue("Title", value); }
        public string Url { get => Xml.Attr("Url") ?? ""; set => Xml.SetAttributeValue("Url", value); }
        public bool IsExternal => Xml.Flag("IsExternal");
        public SPNavigationNode Parent => Xml.Parent == null || Xml.Parent.Name == "Navigation" ? null : Get(Xml.Parent);
        public SPNavigationNodeCollection Children => new SPNavigationNodeCollection(Xml);

        // read from the node's <Property> entries; Update writes them back
        public Hashtable Properties
        {
            get
            {
                if (properties == null)
                {
                    properties = new Hashtable();
                    foreach (XElement p in Xml.Elements("Property")) properties[p.Attr("Key")] = p.Attr("Value");
                }
                return properties;
            }
        }

        /// <summary>
        /// Only Properties are written back here, because the Title and Url setters change the XML
        /// at once, while SharePoint keeps such changes until Update. Entries set to null are
        /// dropped, and AddFirst leaves the Property elements in reverse order.
        /// </summary>
        public void Update()
        {
            if (properties == null) return;
            Xml.Elements("Property").Remove();
            foreach (DictionaryEntry p in properties)
                if (p.Value != null) Xml.AddFirst(new XElement("Property", new XAttribute("Key", p.Key), new XAttribute("Value", p.Value)));
        }

        public void Delete() => Xml.Remove();

        // places the node in the collection right after previousSibling
        public void Move(SPNavigationNodeCollection collection, SPNavigationNode previousSibling)
        {
            Xml.Remove();
            if (previousSibling == null) collection.Xml.AddFirst(Xml);
            else previousSibling.Xml.AddAfterSelf(Xml);
        }

        public void MoveToFirst(SPNavigationNodeCollection collection) => Move(collection, null);
    }

    public partial class SPNavigationNodeCollection : SPBaseCollection
    {
        internal XElement Xml { get; }
        internal SPNavigationNodeCollection(XElement parent) { Xml = parent; }
        internal override IEnumerable Objects() => Xml.Elements("NavigationNode").Select(SPNavigationNode.Get);

        public SPNavigationNode this[int index] => SPNavigationNode.Get(Xml.Elements("NavigationNode").ElementAt(index));

        public SPNavigationNode AddAsLast(SPNavigationNode node)
        {
            node.Xml.SetAttributeValue("Id", SPNavigation.Get(Xml.AncestorsAndSelf("Navigation").First().Parent).NextId());
            Xml.Add(node.Xml);
            return node;
        }
    }
}

namespace Microsoft.SharePoint
{
    public partial class SPWeb
    {
        public Navigation.SPNavigation Navigation => Microsoft.SharePoint.Navigation.SPNavigation.Get(Xml);
    }
}
