namespace MOSSControls.Resources
{
    /// <summary>
    /// Texts of the item edit dialog. The grid column names are also DataTable.Select filter
    /// names, and the type names equal SPField.TypeAsString.
    /// </summary>
    public static class Resources
    {
        // grid columns
        public const string GridView_FieldName = "FieldName";
        public const string GridView_Value = "Value";
        public const string GridView_Type = "Type";

        // field types, as SPField.TypeAsString names them
        public const string DateTime = "DateTime";
        public const string Number = "Number";
        public const string YesNo = "Boolean";
        public const string People = "User";

        // markers in a typed value: a random number, and the position of a created item
        public const string RandomMultipler = "{random}";
        public const string SequentialPartitionTag = "{seq}";

        // check-in types: this one checks in a major version, the other item is "Minor"
        public const string MinorVersion = "Major";

        // labels and messages
        public const string Type_ValueWrapper = "Type: {0}";
        public const string Type_NotWrapper = "Type:";
        public const string FormField_Multiplers = "Number of items:";
        public const string Action_ItemSaveSuccess = "Item saved.";
        public const string Action_ItemsModified = "{0} item(s) modified.";
        public const string Prog_Creation = "{0} of {1} items created";

        // batch update: {0} item id, {1} list id, {2} the SetVar elements; the field name is prefixed with Columns
        public const string Method_CAMLQueryTemplate = "<Method ID=\"{0}\"><SetList>{1}</SetList><SetVar Name=\"Cmd\">Save</SetVar>{2}</Method>";
        public const string Method_CreateCAMLUpdateTemplate = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Batch OnError=\"Continue\">{0}</Batch>";
        public const string ValueWrapper_ID = "<SetVar Name=\"ID\">{0}</SetVar>";
        public const string ValueWrapper_Assign = "<SetVar Name=\"{1}\">{0}</SetVar>";
        public const string Columns = "urn:schemas-microsoft-com:office:office#";

        // the query whose collection new items are added to: the items by ID, highest first
        public const string Method_MaxIdCAMLQuery = "<OrderBy><FieldRef Name=\"ID\" Ascending=\"FALSE\" /></OrderBy>";
    }
}
