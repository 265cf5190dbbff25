    /*
     * Totals the size of non-folder documents for a site collection, a web or a single list. It
     * runs one cross-list site data query and adds up the returned file sizes per web and per
     * list. The totals are shown in a grid sorted from largest to smallest. Progress is reported
     * through OnStatusChanged, optionally pumping the message loop with Application.DoEvents.
     * Error text is collected in a capped buffer that drops its oldest part once it grows too
     * large.
     */
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Data;
    using System.Windows.Forms;


    using Microsoft.SharePoint;
    using Microsoft.SharePoint.Administration;



    namespace MOSSControls
    {
        public partial class SPSiteExplorer 
        {

            /// <summary>
            /// The item may be an SPSite, SPWeb or SPList. Any exception, including the one raised
            /// when the item is some other type and web stays null, is caught and shown in a
            /// message box.
            /// </summary>
            protected void CalculateFilesSize(object item)
            {
                try
                {
                    SPSite site = null;
                    SPWeb web = null;
                    SPList list = null;

                    SPSiteDataQuery query = new SPSiteDataQuery();

                    if (item is SPSite)
                    {
                        site = item as SPSite;
                        web = site.RootWeb;
            
                    }
                    else if (item is SPWeb)
                    {
                        web = item as SPWeb;
            
                    }
                    else if (item is SPList)
                    {
                        list = item as SPList;
                        web = list.ParentWeb;
                    }

                    // Only a site collection widens the query to all of its webs. For a web or a
                    // list, the query stays on that single web.
                    if (item is SPSite)
                        query.Webs = "<Webs Scope=\"SiteCollection\" />";

                    // A list is queried alone by its ID. Otherwise every document library on the
                    // web or webs is included, hidden ones as well.
                    if (item is SPList)
                    { 
                        query.Lists = string.Format("<Lists><List ID=\"{0}\" /></Lists>", list.ID);
                    }
                    else
                    { 
                        query.Lists = "<Lists BaseType=\"1\" Hidden=\"True\" />";
                    }

                    // The built-in field IDs are formatted with the "B" specifier, as braced
                    // GUIDs, for use as FieldRef names. The same text is used later as the result
                    // column name.
                    string fileSizeFieldId = SPBuiltInFieldId.File_x0020_Size.ToString("B");
                    string fileSizeDisplayId = SPBuiltInFieldId.FileSizeDisplay.ToString("B");

                    // Results are ordered by file size, largest first. Both folder tests exclude
                    // folders, one by content type and one by FSObjType, so only files are
                    // counted.
                    query.Query = "<OrderBy>";
                    query.Query += "<FieldRef Name=\"" + fileSizeFieldId + "\" Ascending=\"FALSE\" />";
                    query.Query += "</OrderBy>";
                    query.Query += "<Where>";
                    query.Query += "<And><Neq><FieldRef Name=\"ContentType\" /><Value Type=\"Text\">Folder</Value></Neq>";
                    query.Query += "<Neq><FieldRef Name=\"FSObjType\" /><Value Type=\"int\">1</Value></Neq></And>";
                    query.Query += "</Where>";

                    query.ViewFields = "<FieldRef Name=\"" + fileSizeDisplayId +  "\" />";

                    if (OnStatusChanged != null)
                        OnStatusChanged(this, new StatusChangedEventArgs(sd.Text, string.Format("Querying files inside document libraries")));
                    if (_enableApplicationDoEvents)
                        Application.DoEvents();

                    // GetSiteData returns one row per matching file. It also adds WebId and ListId
                    // columns, which are used below to group the sizes.
                    DataTable dt = web.GetSiteData(query);
                    
                    long webSize = 0;
                    long siteSize = 0;
                    long totalSize = 0;

                    string lastWebId = string.Empty;
                    string lastListId = string.Empty;
                    int i = 0;

                    Dictionary<string, long> infoWebSite = new Dictionary<string, long>();
                    Dictionary<string, long> infoWebSiteWeb = new Dictionary<string, long>();

                    if (OnStatusChanged != null)
                        OnStatusChanged(this, new StatusChangedEventArgs(sd.Text, string.Format("Query for files descriptor returned {0} rows", dt.Rows.Count)));
                    if (_enableApplicationDoEvents)
                        Application.DoEvents();

                    // Each row's size is added to its web's total and to its web;list total. For
                    // example, rows of 100 and 300 bytes in list L of web W give W;L = 400 and W =
                    // 400.
                    foreach (DataRow dr in dt.Rows)
                    {
                        string currentWebId = dr["WebId"] as string;
                        string currentListId = dr["ListId"] as string;

                        if (!infoWebSite.ContainsKey(currentWebId))
                            infoWebSite.Add(currentWebId, 0);

                        // The composite key joins the web and list IDs with a semicolon, so the
                        // same list ID under different webs stays separate.
                        if (!infoWebSiteWeb.ContainsKey(currentWebId + ";" + currentListId))
                            infoWebSiteWeb.Add(currentWebId + ";" + currentListId, 0);

                        if (lastWebId != currentWebId)
                        {
                            lastListId = string.Empty;
                            lastWebId = currentWebId;
                        }

                        if (lastListId != currentListId)
                        {
                            lastListId = currentListId;
                        }

                        int fileSize = Convert.ToInt32(dr[fileSizeDisplayId]);

                        infoWebSiteWeb[currentWebId + ";" + currentListId] = infoWebSiteWeb[currentWebId + ";" + currentListId] + fileSize;
                        infoWebSite[currentWebId] = infoWebSite[currentWebId] + fileSize;

                        webSize += fileSize;
                        siteSize += fileSize;
                        totalSize += fileSize;

                        i++;

                        // Status is raised on every second row to limit how often events fire.
                        // DoEvents, when enabled, still runs on every row.
                        if (OnStatusChanged != null && i % 2 == 0)
                            OnStatusChanged(this, new StatusChangedEventArgs(sd.Text, string.Format("Query for files descriptor returned {0} of {1} rows", i, dt.Rows.Count)));
                        if (_enableApplicationDoEvents)
                            Application.DoEvents();
                    }

                    if (OnStatusChanged != null)
                        OnStatusChanged(this, new StatusChangedEventArgs(sd.Text, string.Format("Building data view")));
                    if (_enableApplicationDoEvents)
                        Application.DoEvents();

                    // The result table holds three kinds of rows. There is one row per list, one
                    // row per web with SPListGUID "Web", and a single total row with SPWebGUID
                    // "Web".
                    DataTable table = new DataTable();
                    table.Columns.Add("SPWebGUID", typeof(string));
                    table.Columns.Add("SPListGUID", typeof(string));
                    table.Columns.Add("ListDisplayPath", typeof(string));
                    table.Columns.Add("SizeLiteral", typeof(string));
                    table.Columns.Add("SizeOrdinal", typeof(long));

                    // Caches each web's server-relative URL when a list row opens that web, so its
                    // web row can reuse the URL without opening the web again.
                    Dictionary<string, string> stringCache = new Dictionary<string, string>();

                    foreach (KeyValuePair<string, long> siteWeb in infoWebSiteWeb)
                    {
                        DataRow newRow = table.NewRow();
                        // Splits the "W;L" key at the semicolon, with W going to SPWebGUID and L
                        // to SPListGUID.
                        newRow["SPWebGUID"] = siteWeb.Key.Substring(0, siteWeb.Key.IndexOf(";"));
                        newRow["SPListGUID"] = siteWeb.Key.Substring(siteWeb.Key.IndexOf(";") + 1);
                        newRow["SizeLiteral"] = GetSizeLiteral(siteWeb.Value);
                        newRow["SizeOrdinal"] = (long)siteWeb.Value;

                        // The display path depends on the scope. Site scope opens each web by ID
                        // and disposes it after use, list scope uses the queried list, and web
                        // scope looks the list up in that web.
                        if (site != null)
                        {
                            using (SPWeb tempWeb = site.AllWebs[new Guid(newRow["SPWebGUID"].ToString())])
                            {
                                newRow["ListDisplayPath"] = tempWeb.Lists[new Guid(newRow["SPListGUID"].ToString())].RootFolder.ServerRelativeUrl;

                                if (!stringCache.ContainsKey(newRow["SPWebGUID"].ToString()))
                                    stringCache.Add(newRow["SPWebGUID"].ToString(), tempWeb.ServerRelativeUrl);
                            }
                        }
                        else if (list != null)
                            newRow["ListDisplayPath"] = list.RootFolder.ServerRelativeUrl;
                        else
                            newRow["ListDisplayPath"] = web.Lists[new Guid(newRow["SPListGUID"].ToString())].RootFolder.ServerRelativeUrl;

                        table.Rows.Add(newRow);
                    }

                    foreach (KeyValuePair<string, long> sizeValue in infoWebSite)
                    {
                        DataRow newRow = table.NewRow();
                        newRow["SPWebGUID"] = sizeValue.Key;
                        newRow["SPListGUID"] = "Web";
                        newRow["SizeLiteral"] = GetSizeLiteral(sizeValue.Value);
                        newRow["SizeOrdinal"] = (long)sizeValue.Value;

                        if (site != null)
                        {
                            // Only webs that were not cached are opened again. Those webs are
                            // disposed as soon as their URL has been read.
                            if (!stringCache.ContainsKey(newRow["SPWebGUID"].ToString()))
                            {
                                using (SPWeb tempWeb = site.AllWebs[new Guid(newRow["SPWebGUID"].ToString())])
                                {
                                    newRow["ListDisplayPath"] = tempWeb.ServerRelativeUrl;
                                }

                            }
                            else
                                newRow["ListDisplayPath"] = stringCache[newRow["SPWebGUID"].ToString()];

                        }
                        else
                            newRow["ListDisplayPath"] = web.ServerRelativeUrl;

                        table.Rows.Add(newRow);
                    }

                    // The grand total row has no ListDisplayPath. Because the grid sorts by
                    // SizeOrdinal descending, this row comes first.
                    DataRow totalRow = table.NewRow();
                    totalRow["SPWebGUID"] = "Web";
                    totalRow["SPListGUID"] = string.Empty;
                    totalRow["SizeLiteral"] = GetSizeLiteral(totalSize);
                    totalRow["SizeOrdinal"] = (long)totalSize;
                    table.Rows.Add(totalRow);

                    if (OnStatusChanged != null)
                        OnStatusChanged(this, new StatusChangedEventArgs(sd.Text, string.Format("Finished")));
                    if (_enableApplicationDoEvents)
                        Application.DoEvents();

                    table.AcceptChanges();

                    if (table.Rows.Count > 0)
                    {
                        GridForm gfm = new GridForm();
                        // The view sorts on the numeric SizeOrdinal column, not on SizeLiteral, so
                        // "2 GB" sorts above "900 MB".
                        gfm.DataSource = new DataView(table, string.Empty, "SizeOrdinal DESC", DataViewRowState.CurrentRows);
                        gfm.Show(this);
                    }
                    else
                        MessageBox.Show(string.Format("No results"));
                }
                catch (Exception err)
                {
                    MessageBox.Show(err.ToString());
                }
            }

            /// <summary>
            /// Formats a byte count using powers of 1024. Values under 1024 are returned as the
            /// plain number with no unit. For example, 1536 gives "1.5 KB" and 5242880 gives "5
            /// MB".
            /// </summary>
            protected string GetSizeLiteral(long _size)
            {
                string size = string.Empty;

                // Math.Pow returns a double, so each comparison promotes _size to double.
                if (_size < Math.Pow(1024, 1))
                    size = _size.ToString();
                else if (_size < Math.Pow(1024, 2))
                    size = string.Format("{0} KB", DivRounded(_size, 1024));
                else if (_size < Math.Pow(1024, 3))
                    size = string.Format("{0} MB", DivRounded(_size, Convert.ToInt32(Math.Pow(1024, 2))));
                else 
                    size = string.Format("{0} GB", DivRounded(_size, Convert.ToInt32(Math.Pow(1024, 3))));

                return size;
            }

            /// <summary>
            /// Divides as doubles and rounds to two decimals with Math.Round's default midpoint
            /// rounding, for example 1000/1024 gives 0.98.
            /// </summary>
            protected double DivRounded(long a, long b)
            {
                return Math.Round(((double)a / (double)b), 2);
            }

            /// <summary>
            /// Appends a formatted entry to the _errorsInfo buffer and echoes it to the debug
            /// output.
            /// </summary>
            protected void LogError(string source, string message, EventLogEntryType type)
            {
                string separator = new string('-', 80);

                // With no source given, the caller's method name is taken from the stack frame one
                // level up.
                if (string.IsNullOrEmpty(source))
                    source = new StackFrame(1).GetMethod().Name;

                // Once the buffer passes 10000 characters, its first 5000 characters are dropped
                // before the new entry is appended. This keeps the buffer bounded while keeping
                // the newest text.
                if (!string.IsNullOrEmpty(_errorsInfo) && _errorsInfo.Length > 10000)
                    _errorsInfo = _errorsInfo.Substring(5000);

                // The message is written both before and after the bracketed "[source - type]"
                // line. The 80-dash separator closes the entry.
                string newError = string.Format("{0}{0}{3}{0}{0}[{1} - {2}]{0}{3}{0}{0}{4}{0}{0}", Environment.NewLine, source, type.ToString(), message, separator);


                _errorsInfo += newError;


                Debug.WriteLine(newError);
            }
        }
    }
