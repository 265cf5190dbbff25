// Stands in for SharePoint 2007: the in-memory farm, read from the farm file named by MOSS_FARM, else farm.xml beside the program.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.SharePoint
{
    internal static partial class StandInFarm
    {
        static readonly object gate = new object();
        static string loadedFrom;
        static XElement root;

        public static XElement Root
        {
            get
            {
                lock (gate)
                {
                    string path = Environment.GetEnvironmentVariable("MOSS_FARM");
                    if (string.IsNullOrEmpty(path)) path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "farm.xml");
                    if (root == null || path != loadedFrom)
                    {
                        root = XElement.Load(path);
                        loadedFrom = path;
                        Normalize(root);
                    }
                    return root;
                }
            }
        }

        public static T Wrap<T>(XElement e, Func<XElement, T> make) where T : class
        {
            if (e == null) return null;
            T wrapper = e.Annotation<T>();
            if (wrapper == null) { wrapper = make(e); e.AddAnnotation(wrapper); }
            return wrapper;
        }

        public static string Attr(this XElement e, string name) => (string)e.Attribute(name);

        public static bool Flag(this XElement e, string name, bool otherwise = false)
        {
            string v = (string)e.Attribute(name);
            return v == null ? otherwise : v == "1" || v.Equals("TRUE", StringComparison.OrdinalIgnoreCase);
        }

        public static void SetFlag(this XElement e, string name, bool value) => e.SetAttributeValue(name, value ? "TRUE" : "FALSE");

        public static int Int(this XElement e, string name, int otherwise = 0) => int.TryParse((string)e.Attribute(name), out int v) ? v : otherwise;

        public static Guid Id(this XElement e, string name = "Id")
        {
            string v = (string)e.Attribute(name);
            if (v == null) { Guid g = Guid.NewGuid(); e.SetAttributeValue(name, g.ToString("B")); return g; }
            return new Guid(v);
        }

        public static bool IsId(this XElement e, Guid id, string name = "Id") => e.Attribute(name) != null && new Guid((string)e.Attribute(name)) == id;

        // a fixed Guid for a built-in name (built-in fields and their SPBuiltInFieldId)
        public static Guid NameGuid(string name)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
                return new Guid(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes("StandIn:" + name)));
        }

        public static string CombineUrl(string left, string right)
        {
            if (string.IsNullOrEmpty(right)) return left;
            return left.TrimEnd('/') + "/" + right.TrimStart('/');
        }

        // absolute URL of a server-relative path, on the host of the web application that holds e
        public static string Absolute(XElement e, string serverRelative)
        {
            XElement application = e.AncestorsAndSelf("WebApplication").FirstOrDefault();
            string host = application?.Attr("Url") ?? "http://localhost/";
            host = new Uri(host).GetLeftPart(UriPartial.Authority);
            return serverRelative == "/" ? host : host + serverRelative;
        }

        public static string PathOf(string url)
        {
            string path = Uri.TryCreate(url, UriKind.Absolute, out Uri uri) && uri.Scheme.StartsWith("http") ? uri.AbsolutePath : url;
            path = Uri.UnescapeDataString(path ?? "/").Replace('\\', '/');
            if (!path.StartsWith("/")) path = "/" + path;
            return path.Length > 1 ? path.TrimEnd('/') : path;
        }

        // true when path is at or below prefix (server-relative paths, compared by whole segments)
        public static bool Under(string path, string prefix)
        {
            if (prefix == "/") return true;
            return path.Equals(prefix, StringComparison.OrdinalIgnoreCase)
                || path.StartsWith(prefix + "/", StringComparison.OrdinalIgnoreCase);
        }

        // the web, list, folder or item at a server-relative path, or null
        public static XElement FindByPath(string url)
        {
            string path = PathOf(url);
            XElement web = Sites.SelectMany(s => s.Descendants("Web")).Where(w => Under(path, w.Attr("Url"))).OrderByDescending(w => w.Attr("Url").Length).FirstOrDefault();
            if (web == null) return null;
            string rest = path.Substring(web.Attr("Url").TrimEnd('/').Length).Trim('/');
            if (rest.Length == 0) return web;
            XElement current = web.Elements("List").Where(l => Under("/" + rest, "/" + l.Attr("Url"))).OrderByDescending(l => l.Attr("Url").Length).FirstOrDefault();
            if (current == null) return null;
            foreach (string segment in rest.Substring(current.Attr("Url").Length).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                current = current.Elements().FirstOrDefault(e => SPList.ItemNames.Contains(e.Name) && string.Equals(SPListItem.Get(e).Name, segment, StringComparison.OrdinalIgnoreCase));
                if (current == null) return null;
            }
            return current;
        }

        public static IEnumerable<XElement> Sites => Root.Elements("WebApplication").Elements("Site");

        static void Normalize(XElement farm)
        {
            foreach (XElement site in farm.Descendants("Site")) { site.Id(); if (site.Attribute("Url") == null) site.SetAttributeValue("Url", "/"); }
            foreach (XElement web in farm.Descendants("Web"))
            {
                web.Id();
                if (web.Attribute("Url") == null)
                    web.SetAttributeValue("Url", web.Parent.Name == "Site" ? web.Parent.Attr("Url") : CombineUrl(web.Parent.Attr("Url"), web.Attr("Name")));
            }
            foreach (XElement list in farm.Descendants("List")) SPList.Normalize(list);
            foreach (XElement web in farm.Descendants("Web").ToList()) SPContentType.Normalize(web);
            NormalizeMore(farm);
        }

        static partial void NormalizeMore(XElement farm);
    }

    public abstract partial class SPBaseCollection : IEnumerable
    {
        internal abstract IEnumerable Objects();
        public virtual int Count => Objects().Cast<object>().Count();
        public IEnumerator GetEnumerator() => Objects().Cast<object>().ToList().GetEnumerator();
    }

    public partial class SPException : Exception
    {
        public SPException() { }
        public SPException(string message) : base(message) { }
        public SPException(string message, Exception innerException) : base(message, innerException) { }
    }
}
