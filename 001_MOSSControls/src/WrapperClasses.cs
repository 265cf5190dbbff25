using System;
using System.Collections.Generic;
using Microsoft.SharePoint;

namespace WrapperClasses
{
    /// <summary>
    /// One combo or list entry per field; ToString supplies the text the control displays, the
    /// field's display name or its internal name.
    /// </summary>
    public class FieldWrapper
    {
        private SPField spField;
        private bool useDisplayName;

        public FieldWrapper(SPField Field, bool UseDisplayName)
        {
            spField = Field;
            useDisplayName = UseDisplayName;
        }

        public SPField Field { get { return spField; } }

        public override string ToString()
        {
            return useDisplayName ? spField.Title : spField.InternalName;
        }
    }

    /// <summary>
    /// A join mapping of a field of the queried list to a column of the linked data source.
    /// </summary>
    public class MappedFieldWrapper
    {
        private string dataSourceField;
        private string linkedDataSourceField;

        public MappedFieldWrapper(string DataSourceField, string LinkedDataSourceField)
        {
            dataSourceField = DataSourceField;
            linkedDataSourceField = LinkedDataSourceField;
        }

        public string DataSourceField { get { return dataSourceField; } }
        public string LinkedDataSourceField { get { return linkedDataSourceField; } }

        public override string ToString()
        {
            return string.Format("{0} = {1}", dataSourceField, linkedDataSourceField);
        }
    }

    /// <summary>
    /// The editable values of a navigation entry, shown in the input dialog's property grid.
    /// </summary>
    public class NavigationNodeWrapperClass
    {
        private string title;
        private string url;
        private bool isExternal;
        private string targetAudience;
        private string target;
        private bool isHeading;

        public NavigationNodeWrapperClass(string Title, string Url, bool IsExternal, string TargetAudience, string Target, bool IsHeading)
        {
            title = Title;
            url = Url;
            isExternal = IsExternal;
            targetAudience = TargetAudience;
            target = Target;
            isHeading = IsHeading;
        }

        public string Title { get { return title; } set { title = value; } }
        public string Url { get { return url; } set { url = value; } }
        public bool IsExternal { get { return isExternal; } set { isExternal = value; } }
        public string TargetAudience { get { return targetAudience; } set { targetAudience = value; } }
        public string Target { get { return target; } set { target = value; } }
        public bool IsHeading { get { return isHeading; } set { isHeading = value; } }
    }

    /// <summary>
    /// A field value of the item edit dialog.
    /// </summary>
    public class FieldValueWrapper
    {
    }

    /// <summary>
    /// A sub-folder, wrapped so that a folder list can be sorted by name.
    /// </summary>
    public class FolderData
    {
        private SPFolder folder;

        public FolderData(SPFolder Folder)
        {
            folder = Folder;
        }

        public SPFolder Folder { get { return folder; } }

        /// <summary>
        /// Orders folders by name, ignoring case.
        /// </summary>
        public class FolderDataComparer : IComparer<FolderData>
        {
            public int Compare(FolderData x, FolderData y)
            {
                return string.Compare(x.Folder.Name, y.Folder.Name, StringComparison.CurrentCultureIgnoreCase);
            }
        }
    }
}
