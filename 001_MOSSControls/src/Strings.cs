/*
 * Maps a fixed set of identifiers to English texts for the security scan and for the feature and
 * folder code. The StringID enum names each text, and ResourceProvider.Str turns an identifier
 * into its text through one switch. Str keeps no state, so calls can come in any order. Some texts
 * are string.Format patterns, and two copy marker constants.
 */
namespace MOSSControls
{
    /// <summary>
    /// Texts of the security scan and of the feature and folder binders
    /// </summary>
    public static class Strings
    {
        /// <summary>
        /// Members take implicit values from 0 in declaration order, so the numbers in the SPSR
        /// names are not their values: SPSR_SITE_SITEEXPLORER_CONTROL_1 is 15, _10 is 19 and _19 is
        /// 26. Inserting a member shifts every later value, which matters wherever a value is kept
        /// as an int.
        /// </summary>
        public enum StringID
        {
            SECURITY_SCAN_STARTING,
            SECURITY_SCAN_NO_FINDINGS,
            SECURITY_SCAN_OBJECT_SITE,
            SECURITY_OBJECT_SCOPE,
            SECURITY_SCOPE_SITE,
            SECURITY_SCOPE_LIST,
            SECURITY_SCOPE_FOLDER,
            SECURITY_SCOPE_ITEM,
            SECURITY_ASSIGNED_TO,
            SECURITY_MEMBERSHIP,
            OBJECT_TITLE,
            OBJECT_RELATIVE_URL,
            OBJECT_PERMISSION_SHORTCUT,
            OBJECT_PERMISSION_SCOPE,
            OBJECT_PERMISSION_RIGHT,
            SPSR_SITE_SITEEXPLORER_CONTROL_1,
            SPSR_SITE_SITEEXPLORER_CONTROL_2,
            SPSR_SITE_SITEEXPLORER_CONTROL_3,
            SPSR_SITE_SITEEXPLORER_CONTROL_4,
            SPSR_SITE_SITEEXPLORER_CONTROL_10,
            SPSR_SITE_SITEEXPLORER_CONTROL_11,
            SPSR_SITE_SITEEXPLORER_CONTROL_12,
            SPSR_SITE_SITEEXPLORER_CONTROL_13,
            SPSR_SITE_SITEEXPLORER_CONTROL_16,
            SPSR_SITE_SITEEXPLORER_CONTROL_17,
            SPSR_SITE_SITEEXPLORER_CONTROL_18,
            SPSR_SITE_SITEEXPLORER_CONTROL_19
        }

        public static class ResourceProvider
        {
            /// <summary>
            /// Returns the text of the given identifier
            /// </summary>
            public static string Str(StringID id)
            {
                // Every named member has its own case, which returns either a literal or a
                // constant, so no case falls through to another.
                switch (id)
                {
                    case StringID.SECURITY_SCAN_STARTING: return "Security scan started...";
                    case StringID.SECURITY_SCAN_NO_FINDINGS: return "No permissions found for {0}.";
                    case StringID.SECURITY_SCAN_OBJECT_SITE: return "Scanning site {0}...";
                    // the scan results are sorted on the scope order kept in the ID column
                    case StringID.SECURITY_OBJECT_SCOPE: return "ID";
                    // the scope texts are the ones the scan's sort switch compares with
                    case StringID.SECURITY_SCOPE_SITE: return "Site";
                    case StringID.SECURITY_SCOPE_LIST: return "Document library";
                    case StringID.SECURITY_SCOPE_FOLDER: return "Folder";
                    case StringID.SECURITY_SCOPE_ITEM: return "Item";
                    case StringID.SECURITY_ASSIGNED_TO: return "Assigned To";
                    case StringID.SECURITY_MEMBERSHIP: return "Membership";
                    case StringID.OBJECT_TITLE: return "Title";
                    case StringID.OBJECT_RELATIVE_URL: return "Relative URL";
                    case StringID.OBJECT_PERMISSION_SHORTCUT: return "Scope";
                    case StringID.OBJECT_PERMISSION_SCOPE: return "Permission Level";
                    case StringID.OBJECT_PERMISSION_RIGHT: return "Rights";
                    case StringID.SPSR_SITE_SITEEXPLORER_CONTROL_1: return "Dependent features:{0}";
                    // string.Format with "a", "b", "c" gives "ID: a, Name: b, URL: c"; with fewer
                    // than three arguments it throws FormatException.
                    case StringID.SPSR_SITE_SITEEXPLORER_CONTROL_2: return "ID: {0}, Name: {1}, URL: {2}";
                    // folder placeholders: their Tag is read as the files and items markers
                    case StringID.SPSR_SITE_SITEEXPLORER_CONTROL_3: return DocumentLibrary.Items;
                    case StringID.SPSR_SITE_SITEEXPLORER_CONTROL_4: return MOSSList.Items;
                    case StringID.SPSR_SITE_SITEEXPLORER_CONTROL_10: return "{0} ({1})";
                    // the suffix BindFeatures gives inactive feature definitions
                    case StringID.SPSR_SITE_SITEEXPLORER_CONTROL_11: return " (*)";
                    case StringID.SPSR_SITE_SITEEXPLORER_CONTROL_12: return "{0} [{1}]";
                    // a repeated feature label; it keeps the label's ending
                    case StringID.SPSR_SITE_SITEEXPLORER_CONTROL_13: return "{1} : {0}";
                    // The placeholders run out of order: the arguments "Web", "X", "7" give
                    // "Feature X (7) scope Web".
                    case StringID.SPSR_SITE_SITEEXPLORER_CONTROL_16: return "Feature {1} ({2}) scope {0}";
                    // {2} sits between the other two placeholders, so the arguments "A", "B", " -
                    // " give "Feature: A - B".
                    case StringID.SPSR_SITE_SITEEXPLORER_CONTROL_17: return "Feature: {0}{2}{1}";
                    case StringID.SPSR_SITE_SITEEXPLORER_CONTROL_18: return "Feature not found.";
                    // Two leading spaces come first, then both values are joined with nothing
                    // between them: "a", "b" gives "  ab".
                    case StringID.SPSR_SITE_SITEEXPLORER_CONTROL_19: return "  {0}{1}";
                }
                // Reached only for a value outside the named members, such as (StringID)99, which
                // then yields empty text instead of an exception.
                return string.Empty;
            }
        }
    }
}
