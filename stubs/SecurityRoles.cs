// Stands in for SharePoint 2007: permissions. Role definitions of a site collection (<RoleDefinition ID Name Type BasePermissions/>
// of <Site>) and role assignments of a web, list, folder or item (<RoleAssignment Principal="user or group ID"> with
// <RoleDefinitionBinding Name/>); an element without assignments of its own inherits those of its nearest ancestor that has some.
using System;
using System.Collections;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.SharePoint
{
    [Flags]
    public enum SPBasePermissions : ulong
    {
        /// <summary>
        /// Only some of SharePoint's flags are named here, for example no CreateAlerts or
        /// ManageSubwebs. The named ones keep SharePoint's values, and a BasePermissions attribute
        /// naming a missing flag makes Enum.Parse throw.
        /// </summary>
        EmptyMask = 0, ViewListItems = 0x1, AddListItems = 0x2, EditListItems = 0x4, DeleteListItems = 0x8, ApproveItems = 0x10,
        OpenItems = 0x20, ViewVersions = 0x40, ManageLists = 0x800, Open = 0x10000, ViewPages = 0x20000, ManagePermissions = 0x2000000,
        ManageWeb = 0x40000000, FullMask = 0x7FFFFFFFFFFFFFFF
    }

    public enum SPRoleType { None, Guest, Reader, Contributor, WebDesigner, Administrator }

    public interface ISecurableObject
    {
        SPRoleAssignmentCollection RoleAssignments { get; }
    }

    public partial class SPRoleDefinition
    {
        internal XElement Xml { get; }
        SPRoleDefinition(XElement definition) { Xml = definition; }
        internal static SPRoleDefinition Get(XElement definition) => StandInFarm.Wrap(definition, e => new SPRoleDefinition(e));

        public string Name => Xml.Attr("Name");
        public SPRoleType Type => (SPRoleType)Enum.Parse(typeof(SPRoleType), Xml.Attr("Type") ?? "None");
        public SPBasePermissions BasePermissions => (SPBasePermissions)Enum.Parse(typeof(SPBasePermissions), Xml.Attr("BasePermissions") ?? "EmptyMask");
    }

    public partial class SPRoleDefinitionBindingCollection : SPBaseCollection
    {
        readonly XElement assignment;
        internal SPRoleDefinitionBindingCollection(XElement assignment) { this.assignment = assignment; }
        internal override IEnumerable Objects() => assignment.Elements("RoleDefinitionBinding").Select(b =>
            assignment.Ancestors("Site").First().Elements("RoleDefinition").First(d => d.Attr("Name") == b.Attr("Name"))).Select(SPRoleDefinition.Get);
    }

    public partial class SPRoleAssignment
    {
        internal XElement Xml { get; }
        SPRoleAssignment(XElement assignment) { Xml = assignment; }
        internal static SPRoleAssignment Get(XElement assignment) => StandInFarm.Wrap(assignment, e => new SPRoleAssignment(e));

        public SPRoleDefinitionBindingCollection RoleDefinitionBindings => new SPRoleDefinitionBindingCollection(Xml);
    }

    public partial class SPRoleAssignmentCollection : SPBaseCollection
    {
        // the element whose assignments apply: the securable itself, or the ancestor it inherits from
        internal XElement Holder { get; }
        /// <summary>
        /// Inheritance is judged only by whether RoleAssignment children exist. So an object with
        /// unique permissions but no assignments reads its parent's here, where in SharePoint its
        /// collection would be empty.
        /// </summary>
        internal SPRoleAssignmentCollection(XElement securable) { Holder = securable.AncestorsAndSelf().FirstOrDefault(a => a.Element("RoleAssignment") != null) ?? securable; }
        internal override IEnumerable Objects() => Holder.Elements("RoleAssignment").Select(SPRoleAssignment.Get);

        public SPRoleAssignment GetAssignmentByPrincipal(SPPrincipal principal) => SPRoleAssignment.Get(Holder.Elements("RoleAssignment").FirstOrDefault(a => a.Int("Principal") == principal.ID)
            ?? throw new ArgumentException("The principal " + principal.Name + " has no role assignment here."));
    }

    public partial class SPWeb : ISecurableObject
    {
        public SPRoleAssignmentCollection RoleAssignments => new SPRoleAssignmentCollection(Xml);
    }

    public partial class SPList : ISecurableObject
    {
        public SPRoleAssignmentCollection RoleAssignments => new SPRoleAssignmentCollection(Xml);
    }

    public partial class SPListItem : ISecurableObject
    {
        public SPRoleAssignmentCollection RoleAssignments => new SPRoleAssignmentCollection(Xml);
    }
}
