/*
 * Holds the explorer's fixed texts as public const strings, with no state or methods. Some are
 * plain captions, some are string.Format patterns with numbered placeholders, and many take their
 * value from the marker classes, so a node whose Text or Tag uses them equals the marker that the
 * click handling compares with. Because these are constants, their values are copied into each
 * compiled caller, so another assembly sees a changed value only after it is rebuilt.
 */
namespace MOSSControls
{
    /// <summary>
    /// Texts of the site explorer. A text that is also a node Tag equals the marker that the
    /// click handler compares with.
    /// </summary>
    public static class Messages
    {
        // list template display names, as the web's ListTemplates collection names them
        public const string ENGLISH_100 = "Custom List";
        public const string ENGLISH_101 = "Document Library";
        public const string ENGLISH_102 = "Survey";
        public const string ENGLISH_103 = "Links";
        public const string ENGLISH_104 = "Announcements";
        public const string ENGLISH_105 = "Contacts";
        public const string ENGLISH_106 = "Calendar";
        public const string ENGLISH_107 = "Tasks";
        public const string ENGLISH_108 = "Discussion Board";
        public const string ENGLISH_109 = "Picture Library";
        public const string ENGLISH_115 = "Form Library";
        public const string ENGLISH_119 = "Wiki Page Library";
        public const string ENGLISH_120 = "Custom List in Datasheet View";
        public const string ENGLISH_1100 = "Issue Tracking";
        /// <summary>
        /// Each FRANCAIS_ value names the same template as the ENGLISH_ constant with the same
        /// suffix; FRANCAIS_105 and ENGLISH_105 are the same text, so that text alone can't tell
        /// the two languages apart.
        /// </summary>
        public const string FRANCAIS_100 = "Liste personnalisée";
        public const string FRANCAIS_101 = "Bibliothèque de documents";
        public const string FRANCAIS_102 = "Enquête";
        public const string FRANCAIS_103 = "Liens";
        public const string FRANCAIS_104 = "Annonces";
        public const string FRANCAIS_105 = "Contacts";
        public const string FRANCAIS_106 = "Calendrier";
        public const string FRANCAIS_107 = "Tâches";
        public const string FRANCAIS_108 = "Forum de discussion";
        public const string FRANCAIS_109 = "Bibliothèque d'images";
        public const string FRANCAIS_115 = "Bibliothèque de formulaires";
        public const string FRANCAIS_119 = "Bibliothèque de pages wiki";
        public const string FRANCAIS_120 = "Liste personnalisée en mode Feuille de données";
        public const string FRANCAIS_1100 = "Suivi des problèmes";

        public const string ERR_SPE_REFRESH_TREE = "Error refreshing the tree: {0}";
        /// <summary>
        /// The prompt is split in two so a value goes between the halves:
        /// MSG_CONFIRM_AUTOBROVESITE_1 + "12" + MSG_CONFIRM_AUTOBROVESITE_2 gives "This site has 12
        /// sub sites. Load them all now?".
        /// </summary>
        public const string MSG_CONFIRM_AUTOBROVESITE_1 = "This site has ";
        public const string MSG_CONFIRM_AUTOBROVESITE_2 = " sub sites. Load them all now?";

        // root folders and the web application folders
        public const string SPE_AVAILABLECONTENTSITES = "Sites";
        public const string SPE_CONTENTTYPE = "Content Types";
        public const string SPE_COLUMN = "Columns";
        /// <summary>
        /// string.Format(SPE_COLLECTIONS, "portal") gives "Web Application (portal)", while
        /// SPE_SITECOLLECTION returns its single argument as text and adds nothing.
        /// </summary>
        public const string SPE_COLLECTIONS = "Web Application ({0})";
        public const string SPE_ROOT_COLLECTION = "Web Application";
        public const string SPE_SITE = "Site Collections";
        public const string SPE_SITECOLLECTION = "{0}";
        /// <summary>
        /// Go by the values, not the names: SPE_ALERTS holds the web application features marker,
        /// SPE_SERVER the timer jobs marker and SPE_OBJECT_MODEL the site features marker.
        /// </summary>
        public const string SPE_ALERTS = MOSSWeb.WebAppFeatures;
        public const string SPE_SERVER = MOSSWeb.Jobs;
        public const string SPE_OBJECT_MODEL = MOSSWeb.SiteFeatures;

        // web folders
        public const string SPE_LIST = "Lists";
        public const string SPE_LIBRARY = "Document Libraries";
        /// <summary>
        /// For the arguments "A", "B", "C" this gives "A (B C)"; CATALOG_HIDDEN ends with a space,
        /// so a word appended right after it stays separated.
        /// </summary>
        public const string CATALOG_DISPLAY = "{0} ({1} {2})";
        public const string CATALOG_HIDDEN = "hidden ";
        public const string SPE_FILE = DocumentLibrary.Items;
        public const string SPE_ITEM = MOSSList.Items;
        public const string SPE_CONTENTTYPES_SITE = DocumentLibrary.ContentTypes;
        public const string SPE_COLUMN_SITE = DocumentLibrary.Columns;
        public const string SPE_EVENT = "Event Handlers";
        public const string SPE_EVENT_SITE = WebContentType.EventRecievers;
        public const string SPE_CONTENTTYPES = WebContentType.ContentTypes;
        public const string SPE_COLUMN_COL = WebContentType.Columns;
        /// <summary>
        /// Each "({0})" caption in this block is followed by a constant that copies a MOSSWeb
        /// marker; note that SPE_USERS_HIDDEN holds the AllUsers marker and SPE_USERS_SITE holds
        /// the SiteUsers one.
        /// </summary>
        public const string SPE_USERS = "Users ({0})";
        public const string SPE_USERS_ROOT = MOSSWeb.Users;
        public const string SPE_ALLUSERS = "All Users ({0})";
        public const string SPE_USERS_HIDDEN = MOSSWeb.AllUsers;
        public const string SPE_SITEUSERS = "Site Users ({0})";
        public const string SPE_USERS_SITE = MOSSWeb.SiteUsers;
        public const string SPE_GROUPS = "Groups ({0})";
        public const string SPE_GROUPS_ROOT = MOSSWeb.Groups;
        public const string SPE_SUB_SITES = "Sub Sites ({0})";
        public const string SPE_SUB_SITES_SITE = MOSSWeb.Webs;
        public const string SPE_FEATURE = MOSSWeb.WebFeatures;
        public const string SPE_PROPERTY = "Properties";
        public const string SPE_PROPERTY_ROOT = MOSSProperties.Webs;
        public const string SPE_ALERT = MOSSWeb.MyAlerts;
    }
}
