namespace MOSSControls
{
    /// <summary>
    /// Texts of the CAML query and move items dialogs.
    /// </summary>
    public static class Resource
    {
        // DialogCAMLQueryForm: the run button, and the tab found by its name
        public const string btKeyBoardText = "OK (F5)";
        public const string btKeyBoardTextEscape = "Stop (F5)";
        public const string MappingTabNameJoin = "MappingTab";

        // DialogCAMLQueryForm: linked query
        public const string Message_DialogCAMLQueryForm_LinkedQueryWarning = " - Linked query";
        public const string Message_DialogCAMLQueryForm_LinkedFieldFormat = "[Linked:{0}]";
        public const string Message_ColumnNotFoundInPrimaryDataSource = "Column {0} was not found in the primary data source.";
        public const string Message_ColumnNotFoundInLinkedDataSource = "Column {0} was not found in the linked data source.";

        // DialogCAMLQueryForm: results ({0} rows, {1} duration) and the query's debug text ({0} a new line, {1} the value)
        public const string Message_SearchResults = "{0} rows returned in {1}";
        public const string Message_NoQueryResults = "The query returned no results.";
        public const string Message_QueryResultDebugInfoCrossSite = "SPSiteDataQuery{0}";
        public const string Message_QueryResultDebugInfo = "SPQuery{0}";
        public const string Message_QueryResultDebugInfoQuery = "Query: {1}{0}";
        public const string Message_QueryResultDebugInfoFields = "ViewFields: {1}{0}";
        public const string Message_QueryResultDebugInfoScope = "ViewAttributes: {1}{0}";
        public const string Message_QueryResultDebugInfoWebs = "Webs: {1}{0}";
        public const string Message_QueryResultDebugInfoLists = "Lists: {1}{0}";

        // DialogMoveItemsForm: messages, title and log lines ({0} id, {1} url, {2} target, then the error and a new line)
        public const string DialogMoveItemsForm_0 = "The item could not be moved.";
        public const string DialogMoveItemsForm_1 = "Please select a target list or folder.";
        public const string DialogMoveItemsForm_2 = "Do you want to enter item IDs?\r\n\r\nChoosing No will display the query builder.";
        public const string DialogMoveItemsForm_3 = "Item IDs must be separated by commas or new lines.";
        public const string DialogMoveItemsForm_5 = "Copy items";
        public const string DialogMoveItemsForm_6 = "{0}: {1} -> {2}{3}";
        public const string DialogMoveItemsForm_7 = "{0}: {1} -> {2} saved, but the update failed: {3}{4}";
        public const string DialogMoveItemsForm_8 = "{0}: {1} is already in {2}, skipped{3}";
        public const string DialogMoveItemsForm_9 = "{0}: {1} -> {2} failed: {3}{4}";
        public const string DialogMoveItemsForm_10 = "Item {0} was not found.\r\n";
        public const string DialogMoveItemsForm_11 = "Item {0} failed: {1}\r\n";
        public const string DialogMoveItemsForm_12 = "{0} item(s) processed, {1} failed.";
    }
}
