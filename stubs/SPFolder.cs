// Stands in for SharePoint 2007: folders and files (<Folder> and <File> elements of a <List>; a list is its own root folder).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.SharePoint
{
    public enum SPCheckinType { MinorCheckIn = 0, MajorCheckIn = 1, OverwriteCheckIn = 2 }

    [Flags]
    public enum SPMoveOperations { None = 0, Overwrite = 1, AllowBrokenThickets = 2, BypassApprovePermission = 4 }

    public enum SPModerationStatusType { Approved = 0, Denied = 1, Pending = 2, Draft = 3, Scheduled = 4 }

    public partial class SPModerationInformation
    {
        readonly XElement item;
        internal SPModerationInformation(XElement item) { this.item = item; }
        public SPModerationStatusType Status { get => (SPModerationStatusType)item.Int("_ModerationStatus"); set => item.SetAttributeValue("_ModerationStatus", (int)value); }
        /// <summary>
        /// Write-only here, unlike SharePoint, where the moderation comment can also be read.
        /// </summary>
        public string Comment { set => item.SetAttributeValue("_ModerationComments", value); }
    }

    public partial class SPFolder
    {
        internal XElement Xml { get; }
        internal SPFolder(XElement folder) { Xml = folder; }
        internal static SPFolder Get(XElement folder) => StandInFarm.Wrap(folder, e => new SPFolder(e));

        XElement ListXml => Xml.AncestorsAndSelf("List").First();
        public string Name => Xml.Name == "List" ? Xml.Attr("Url").Substring(Xml.Attr("Url").LastIndexOf('/') + 1) : Xml.Attr("Name");
        public string Url => Xml.Name == "List" ? Xml.Attr("Url") : SPListItem.Get(Xml).Url;
        public string ServerRelativeUrl => StandInFarm.CombineUrl(ParentWeb.ServerRelativeUrl, Url);
        public SPWeb ParentWeb => SPWeb.Get(ListXml.Parent);
        public Guid ParentListId => ListXml.Id();
        public SPListItem Item => Xml.Name == "List" ? null : SPListItem.Get(Xml);
        public SPFolderCollection SubFolders => new SPFolderCollection(this);
        public SPFileCollection Files => new SPFileCollection(this);
    }

    public partial class SPFolderCollection : SPBaseCollection
    {
        readonly SPFolder folder;
        internal SPFolderCollection(SPFolder folder) { this.folder = folder; }
        internal override IEnumerable Objects() => folder.Xml.Elements("Folder").Select(SPFolder.Get);
    }

    public partial class SPFile
    {
        public enum SPCheckOutStatus { None, ShortTerm, LongTerm, LongTermOffline }

        internal XElement Xml { get; }
        internal SPFile(XElement item) { Xml = item; }
        internal static SPFile Get(XElement item) => StandInFarm.Wrap(item, e => new SPFile(e));

        public string Name => Item.Name;
        public string Url => Item.Url;
        internal string ServerRelativeUrl => Item.ServerRelativeUrl;
        public SPListItem Item => SPListItem.Get(Xml);
        public SPEventReceiverDefinitionCollection EventReceivers => new SPEventReceiverDefinitionCollection(Xml);
        internal string UIVersionLabel => Xml.Attr("_UIVersionString") ?? "1.0";
        public SPCheckOutStatus CheckOutStatus => Enum.TryParse(Xml.Attr("CheckOutStatus"), out SPCheckOutStatus s) ? s : SPCheckOutStatus.None;

        public void CheckOut()
        {
            if (CheckOutStatus != SPCheckOutStatus.None) throw new SPException("The file \"" + Url + "\" is checked out.");
            Xml.SetAttributeValue("CheckOutStatus", SPCheckOutStatus.LongTerm.ToString());
        }

        // a major check-in raises the major version (and waits for approval on a moderated list), a minor one the minor version
        public void CheckIn(string comment, SPCheckinType checkinType)
        {
            if (CheckOutStatus == SPCheckOutStatus.None) throw new SPException("The file \"" + Url + "\" is not checked out.");
            Xml.SetAttributeValue("CheckOutStatus", null);
            Xml.SetAttributeValue("CheckInComment", comment);
            string[] version = UIVersionLabel.Split('.');
            int major = int.Parse(version[0]), minor = int.Parse(version[1]);
            bool moderated = Item.ParentList.EnableModeration;
            if (checkinType == SPCheckinType.MajorCheckIn) { major++; minor = 0; if (moderated) Xml.SetAttributeValue("_ModerationStatus", (int)SPModerationStatusType.Pending); }
            else if (checkinType == SPCheckinType.MinorCheckIn) { minor++; if (moderated) Xml.SetAttributeValue("_ModerationStatus", (int)SPModerationStatusType.Draft); }
            Xml.SetAttributeValue("_UIVersionString", major + "." + minor);
        }

        public void Approve(string comment)
        {
            if (!Item.ParentList.EnableModeration) throw new SPException("Content approval is not enabled for the list.");
            Xml.SetAttributeValue("_ModerationStatus", (int)SPModerationStatusType.Approved);
            Xml.SetAttributeValue("_ModerationComments", comment);
        }

        public void CopyTo(string strNewUrl, bool bOverwrite)
        {
            var copy = new XElement(Xml);
            copy.SetAttributeValue("UniqueId", null);
            Place(copy, strNewUrl, bOverwrite);
        }

        public void MoveTo(string newUrl, SPMoveOperations flags)
        {
            XElement from = Xml.Ancestors("List").First();
            Xml.Remove();
            try { Place(Xml, newUrl, (flags & SPMoveOperations.Overwrite) != 0, from); }
            catch { from.Add(Xml); throw; }
        }

        // puts the element at a server- or web-relative URL (a folder or list path plus the new name)
        void Place(XElement element, string url, bool overwrite, XElement fromList = null)
        {
            string path = url.StartsWith("/") || url.Contains("://") ? StandInFarm.PathOf(url) : StandInFarm.CombineUrl(SPWeb.Get(Xml.AncestorsAndSelf("List").FirstOrDefault()?.Parent ?? fromList.Parent).ServerRelativeUrl, url);
            int slash = path.LastIndexOf('/');
            XElement container = StandInFarm.FindByPath(path.Substring(0, slash));
            if (container == null || (container.Name != "List" && container.Name != "Folder"))
                throw new SPException("The folder \"" + path.Substring(0, slash) + "\" does not exist.");
            string name = path.Substring(slash + 1);
            // a list item's name is its ID ("N_.000"): it meets no namesake, and takes the target list's next free ID
            XElement existing = element.Name == "Item" ? null : container.Elements().FirstOrDefault(e => SPList.ItemNames.Contains(e.Name) && SPListItem.Get(e).Name.Equals(name, StringComparison.OrdinalIgnoreCase));
            if (existing != null && existing != element)
            {
                if (!overwrite) throw new SPException("A file with the name " + path + " already exists.");
                existing.Remove();
            }
            XElement toList = container.AncestorsAndSelf("List").First();
            if (element.Name != "Item") element.SetAttributeValue("Name", name);
            if (toList != fromList) element.SetAttributeValue("ID", SPList.Get(toList).NextItemId());
            container.Add(element);
        }

        public void Delete() => Xml.Remove();
    }

    public partial class SPFileCollection : SPBaseCollection
    {
        readonly SPFolder folder;
        internal SPFileCollection(SPFolder folder) { this.folder = folder; }
        internal override IEnumerable Objects() => folder.Xml.Elements("File").Select(SPFile.Get);
    }
}
