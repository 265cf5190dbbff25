// Stands in for SharePoint 2007: users and groups of a site collection (<User ID LoginName Name Email/>, <Group ID Name> with
// <Member ID/>; IDs unique across both), the farm's known accounts (<Account LoginName Name Email/> of <Farm>), users a web
// has taken in (<WebUser ID/> of <Web>), principal resolution and elevated code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.SharePoint
{
    public abstract partial class SPPrincipal
    {
        internal XElement Xml { get; }
        internal SPPrincipal(XElement principal) { Xml = principal; }

        public int ID => Xml.Int("ID");
        public string Name => Xml.Attr("Name") ?? "";
        public SPWeb ParentWeb => SPWeb.Get(Xml.Parent.Element("Web"));

        internal static bool Same(string left, string right) => string.Equals(left, right, StringComparison.OrdinalIgnoreCase);

        // the site collection's user for the login, taken in from the farm's accounts if the site has none yet
        internal static XElement SiteUser(XElement site, string loginName, bool fromAccounts)
        {
            XElement user = site.Elements("User").FirstOrDefault(u => Same(u.Attr("LoginName"), loginName));
            XElement account = StandInFarm.Root.Elements("Account").FirstOrDefault(a => Same(a.Attr("LoginName"), loginName));
            if (user != null || !fromAccounts || account == null) return user;
            int id = site.Elements().Where(e => e.Name == "User" || e.Name == "Group").Select(e => e.Int("ID")).DefaultIfEmpty(0).Max() + 1;
            site.Add(user = new XElement("User", new XAttribute("ID", id), account.Attributes().Where(a => a.Name != "ID")));
            return user;
        }
    }

    public partial class SPUser : SPPrincipal
    {
        SPUser(XElement user) : base(user) { }
        internal static SPUser Get(XElement user) => StandInFarm.Wrap(user, e => new SPUser(e));

        public string LoginName => Xml.Attr("LoginName");
        public string Email => Xml.Attr("Email") ?? "";
        public SPGroupCollection Groups => new SPGroupCollection(() => Xml.Parent.Elements("Group").Where(g => g.Elements("Member").Any(m => m.Int("ID") == ID)));
    }

    public partial class SPGroup : SPPrincipal
    {
        SPGroup(XElement group) : base(group) { }
        internal static SPGroup Get(XElement group) => StandInFarm.Wrap(group, e => new SPGroup(e));

        public SPUserCollection Users => new SPUserCollection(() => Xml.Parent.Elements("User").Where(u => Xml.Elements("Member").Any(m => m.Int("ID") == u.Int("ID"))),
            user => Xml.Add(new XElement("Member", new XAttribute("ID", user.Int("ID")))));
    }

    public partial class SPUserCollection : SPBaseCollection
    {
        readonly Func<IEnumerable<XElement>> source;
        readonly Action<XElement> add;
        internal SPUserCollection(Func<IEnumerable<XElement>> source, Action<XElement> add) { this.source = source; this.add = add; }
        internal override IEnumerable Objects() => source().Select(SPUser.Get);

        // takes a site collection user into this collection
        internal void Include(XElement user) { if (!source().Contains(user)) add?.Invoke(user); }

        public SPUser GetByID(int id) => SPUser.Get(source().FirstOrDefault(u => u.Int("ID") == id) ?? throw new SPException("User cannot be found."));
    }

    public partial class SPGroupCollection : SPBaseCollection
    {
        readonly Func<IEnumerable<XElement>> source;
        internal SPGroupCollection(Func<IEnumerable<XElement>> source) { this.source = source; }
        internal override IEnumerable Objects() => source().Select(SPGroup.Get);

        public SPGroup GetByID(int id) => SPGroup.Get(source().FirstOrDefault(g => g.Int("ID") == id) ?? throw new SPException("Group cannot be found."));
    }

    public partial class SPWeb
    {
        XElement SiteXml => Xml.Ancestors("Site").First();
        IEnumerable<int> AssignedIds => RoleAssignments.Holder.Elements("RoleAssignment").Select(a => a.Int("Principal"));

        public SPUserCollection SiteUsers => new SPUserCollection(() => SiteXml.Elements("User"), null);

        // users given a role on the web itself
        public SPUserCollection Users => new SPUserCollection(() => SiteXml.Elements("User").Where(u => AssignedIds.Contains(u.Int("ID"))), null);

        // users with a role on the web, members of its groups and users the web has taken in
        public SPUserCollection AllUsers => new SPUserCollection(() =>
        {
            HashSet<int> ids = new HashSet<int>(AssignedIds.Concat(Xml.Elements("WebUser").Select(u => u.Int("ID"))));
            ids.UnionWith(Groups.Cast<SPGroup>().SelectMany(g => g.Xml.Elements("Member").Select(m => m.Int("ID"))));
            return SiteXml.Elements("User").Where(u => ids.Contains(u.Int("ID")));
        }, user => Xml.Add(new XElement("WebUser", new XAttribute("ID", user.Int("ID")))));

        public SPGroupCollection SiteGroups => new SPGroupCollection(() => SiteXml.Elements("Group"));

        // groups given a role on the web
        public SPGroupCollection Groups => new SPGroupCollection(() => SiteXml.Elements("Group").Where(g => AssignedIds.Contains(g.Int("ID"))));

        public SPUser EnsureUser(string logonName)
        {
            XElement user = SPPrincipal.SiteUser(SiteXml, logonName, true) ?? throw new SPException("The user does not exist or is not unique.");
            AllUsers.Include(user);
            return SPUser.Get(user);
        }
    }

    /// <summary>
    /// SharePoint's enum also has DistributionList = 2 and SecurityGroup = 4, and ResolvePrincipal
    /// there can resolve such Windows groups. This stub has neither value and resolves only users,
    /// SharePoint groups and farm accounts.
    /// </summary>
    [Flags] public enum SPPrincipalType { None = 0, User = 1, SharePointGroup = 8, All = 15 }

    /// <summary>
    /// SharePoint's enum also has MembershipProvider = 4 and RoleProvider = 8. This stub lacks
    /// both, so no principal is ever resolved through a membership or role provider.
    /// </summary>
    [Flags] public enum SPPrincipalSource { None = 0, UserInfoList = 1, Windows = 2, All = 15 }

    public partial class SPPrincipalInfo
    {
        internal SPPrincipalInfo(int principalId, SPPrincipalType principalType = SPPrincipalType.User) { PrincipalId = principalId; PrincipalType = principalType; }
        public int PrincipalId { get; }
        public SPPrincipalType PrincipalType { get; }
    }

    public static partial class SPSecurity
    {
        public delegate void CodeToRunElevated();
        /// <summary>
        /// This stub runs the delegate under the caller's identity, with nothing changed.
        /// SharePoint runs it as the application pool account, and SPSite objects opened inside it
        /// gain that account's rights.
        /// </summary>
        public static void RunWithElevatedPrivileges(CodeToRunElevated secureCode) => secureCode();
    }
}

namespace Microsoft.SharePoint.Utilities
{
    public static partial class SPUtility
    {
        // a site user (by login, name or e-mail), a group (by name), or a farm account; an account found only in the farm
        // is added to usersContainer, and has no ID (-1) when there is none
        public static SPPrincipalInfo ResolvePrincipal(SPWeb web, string input, SPPrincipalType scopes, SPPrincipalSource sources, SPUserCollection usersContainer, bool inputIsEmailOnly)
        {
            XElement site = web.Xml.Ancestors("Site").First();
            Func<XElement, bool> matches = p => SPPrincipal.Same(p.Attr("Email"), input)
                || !inputIsEmailOnly && (SPPrincipal.Same(p.Attr("LoginName"), input) || SPPrincipal.Same(p.Attr("Name"), input));
            XElement found = null;
            if ((scopes & SPPrincipalType.User) != 0 && (sources & SPPrincipalSource.UserInfoList) != 0)
                found = site.Elements("User").FirstOrDefault(matches);
            if (found == null && (scopes & SPPrincipalType.SharePointGroup) != 0)
                found = site.Elements("Group").FirstOrDefault(g => !inputIsEmailOnly && SPPrincipal.Same(g.Attr("Name"), input));
            if (found == null && (scopes & SPPrincipalType.User) != 0 && (sources & SPPrincipalSource.Windows) != 0)
            {
                XElement account = StandInFarm.Root.Elements("Account").FirstOrDefault(matches);
                if (account == null) return null;
                if (usersContainer == null) return new SPPrincipalInfo(-1);
                found = SPPrincipal.SiteUser(site, account.Attr("LoginName"), true);
            }
            if (found == null) return null;
            if (found.Name == "User") usersContainer?.Include(found);
            return new SPPrincipalInfo(found.Int("ID"), found.Name == "Group" ? SPPrincipalType.SharePointGroup : SPPrincipalType.User);
        }
    }
}
