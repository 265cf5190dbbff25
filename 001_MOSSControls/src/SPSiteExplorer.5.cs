/*
 * Moves SharePoint content types, lists, list items and site columns between a live site and XML
 * files for the explorer control. Each Export method appends one element to a document's root,
 * creating a new document through CreateXMLDoc when none is passed, and SaveExportFile writes the
 * result to a path chosen in a save dialog. Import loads a chosen file, picks ImportContentType,
 * ImportColumn or ImportList from the name of the root's first child, and then refreshes the tree.
 * Each import method works on the SPWeb held in the Tag of the parent of the node selected in sb,
 * and reads the attributes the matching export method writes. OpenSaveFilePath is shared by the
 * save and open dialogs, so each reopens in the last folder used. UpdateFieldDefinition and
 * HexToBytes copy a stored definition between two rows of a database table over SQL.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using Microsoft.SharePoint;

using System.DirectoryServices;
using System.Data.SqlClient;
using System.Xml.Serialization;
using System.Web.Services;

using System.Data;
using System.ComponentModel;

using System.Configuration;

namespace MOSSControls
{
    public partial class SPSiteExplorer : UserControl
    {
        #region Export
        /// <summary>
        /// Writes one contentType element under the document root, either as the content type's
        /// full SchemaXml or as a flat attribute form that ImportContentType reads back. Returns
        /// the document only when this call created it. When the caller passes its own document,
        /// the element is appended there and null comes back, so a caller batching several exports
        /// must keep its own reference.
        /// </summary>
        protected XmlDocument ExportContentType(SPContentType ct, XmlDocument doc)
        {
            // True means the caller supplied the document. It is cleared below when the document
            // is created here, and the return statement uses it to choose between returning the
            // document and returning null.
            bool CreateDoc = true;

            XmlElement DocRoot;
            XmlElement myXmlElement;
            XmlElement columnXmlElement;
            XmlElement fieldXmlElement;

            if (doc == null)
            {
                doc = CreateXMLDoc();
                CreateDoc = false;
            }

            // Every export appends to DocumentElement, so a document passed in by the caller must
            // already have a root element.
            DocRoot = doc.DocumentElement;

            myXmlElement = null;
            columnXmlElement = null;
            fieldXmlElement = null;

            myXmlElement = doc.CreateElement("contentType");

            // In schema mode the whole SchemaXml becomes the inner content of the contentType
            // element, so the file carries SharePoint's own definition rather than the attributes
            // written below.
            if (ExportContentTypesUseSchemaXML)
            {
                myXmlElement.InnerXml = ct.SchemaXml;
                DocRoot.AppendChild(myXmlElement);
            }
            else
            {
                // ImportContentType does not read the id attribute back; the new content type is
                // built from the parent and the Name attribute instead.
                myXmlElement.SetAttribute("id", ct.Id.ToString());
                myXmlElement.SetAttribute("Name", ct.Name);
                myXmlElement.SetAttribute("Description", ct.Description);
                myXmlElement.SetAttribute("Group", ct.Group);

                // The parent, version and flag attributes are written only when _exportContentTypesUseSimpleXML is false.
                // ImportContentType reads ParentID, Sealed, Hidden and ReadOnly without a null
                // check, so a file written with _exportContentTypesUseSimpleXML set cannot be imported by that method.
                if (!_exportContentTypesUseSimpleXML)
                {
                    myXmlElement.SetAttribute("ParentID", ct.Parent.Id.ToString());
                    myXmlElement.SetAttribute("Version", ct.Version.ToString());
                    myXmlElement.SetAttribute("Sealed", ct.Sealed.ToString());
                    myXmlElement.SetAttribute("Hidden", ct.Hidden.ToString());
                    myXmlElement.SetAttribute("ReadOnly", ct.ReadOnly.ToString());
                    myXmlElement.SetAttribute("ParentName", ct.Parent.Name);
                }

                DocRoot.AppendChild(myXmlElement);

                columnXmlElement = doc.CreateElement("fieldRefs");
                myXmlElement.AppendChild(columnXmlElement);

                // Only fields this content type adds itself are listed. Fields in the _Hidden
                // group are skipped, and so is any field whose internal name the parent content
                // type already has.
                foreach (SPField field in ct.Fields)
                {
                    if (field.Group != "_Hidden")
                    {
                        if (!ct.Parent.Fields.ContainsField(field.InternalName))
                        {
                            fieldXmlElement = doc.CreateElement("field");
                            // Field ids are upper-cased here as in ExportList, but
                            // ImportContentType matches fields by the Name attribute, not by this
                            // id.
                            fieldXmlElement.SetAttribute("id", field.Id.ToString().ToUpper());
                            fieldXmlElement.SetAttribute("Name", field.StaticName);
                            fieldXmlElement.SetAttribute("DisplayName", field.Title);

                            // In simple mode Required, Group and Hidden are left out.
                            // ImportContentType reads Required and Hidden inside try blocks, so
                            // missing values just leave the field link's defaults.
                            if (!_exportContentTypesUseSimpleXML)
                            {
                                fieldXmlElement.SetAttribute("Required", field.Required.ToString());
                                fieldXmlElement.SetAttribute("Group", field.Group);
                                fieldXmlElement.SetAttribute("Hidden", field.Hidden.ToString());
                            }

                            columnXmlElement.AppendChild(fieldXmlElement);
                        }
                    }
                }
            }
            return (CreateDoc) ? null : doc;
        }

        /// <summary>
        /// Writes one list element under the root: either the list's SchemaXml wrapped in it, or
        /// the attribute form with visible fields and content types that ImportList reads back. The
        /// return value follows the same rule as ExportContentType: the document only when it was
        /// created here, otherwise null.
        /// </summary>
        protected XmlDocument ExportList(SPList list, XmlDocument doc)
        {
            bool CreateDoc = true;

            #region element vars
            XmlElement DocRoot;
            XmlElement listXmlElement;
            XmlElement columnsXmlElement;
            XmlElement contentTypesXmlElement;
            XmlElement fieldXmlElement;
            #endregion

            if (doc == null)
            {
                doc = CreateXMLDoc();
                CreateDoc = false;
            }

            DocRoot = doc.DocumentElement;

            listXmlElement = null;
            columnsXmlElement = null;
            contentTypesXmlElement = null;
            fieldXmlElement = null;

            listXmlElement = doc.CreateElement("list");

            if (ExportListUseSchemaXML)
            {
                listXmlElement.InnerXml = list.SchemaXml;
                DocRoot.AppendChild(listXmlElement);                
            }
            else
            {
                // The schema is parsed only to read ListTemplateType from its root element.
                // ImportList turns that number into a template through GetListTemplate and also
                // passes it to Lists.Add.
                XmlDocument docXml = new XmlDocument();
                docXml.LoadXml(list.SchemaXml);

                listXmlElement.SetAttribute("id", list.ID.ToString().ToUpper());
                listXmlElement.SetAttribute("Title", list.Title);
                listXmlElement.SetAttribute("Description", list.Description);
                listXmlElement.SetAttribute("FeatureID", list.TemplateFeatureId.ToString());
                listXmlElement.SetAttribute("ListTemplateType", docXml.DocumentElement.Attributes["ListTemplateType"].Value);
                listXmlElement.SetAttribute("OnQuickLaunch", list.OnQuickLaunch.ToString());
                listXmlElement.SetAttribute("ContentTypesEnabled", list.ContentTypesEnabled.ToString());
                // RootFolder.Url is written so that ImportList can create the copy at the same
                // folder address.
                listXmlElement.SetAttribute("Url", list.RootFolder.Url);
                listXmlElement.SetAttribute("FolderCreation", list.EnableFolderCreation.ToString());
                listXmlElement.SetAttribute("enableSyndication", list.EnableSyndication.ToString());
                listXmlElement.SetAttribute("allowEveryoneViewItems", list.AllowEveryoneViewItems.ToString());
                listXmlElement.SetAttribute("NoCrawl", list.NoCrawl.ToString());
                listXmlElement.SetAttribute("EnableAttachments", list.EnableAttachments.ToString());
                listXmlElement.SetAttribute("EnableVersioning", list.EnableVersioning.ToString());
                listXmlElement.SetAttribute("EnableMinorVersion", list.EnableMinorVersions.ToString());
                listXmlElement.SetAttribute("EnableModeration", list.EnableModeration.ToString());
                listXmlElement.SetAttribute("MajorLimit", list.MajorVersionLimit.ToString());
                listXmlElement.SetAttribute("ForceCheckOut", list.ForceCheckout.ToString());
                // The "D" format writes the enum as its integer value rather than its name.
                // ImportList parses that value with int.Parse and casts it back to
                // DraftVisibilityType.
                listXmlElement.SetAttribute("DraftVisibilityType", list.DraftVersionVisibility.ToString("D"));

                DocRoot.AppendChild(listXmlElement);

                columnsXmlElement = doc.CreateElement("fieldRefs");
                listXmlElement.AppendChild(columnsXmlElement);

                // Hidden fields are skipped, so every Hidden attribute written here is False.
                // ImportList passes over this fieldRefs block and only reads contentTypes.
                foreach (SPField field in list.Fields)
                {
                    if ((field.Hidden != true))
                    {
                        fieldXmlElement = doc.CreateElement("field");
                        fieldXmlElement.SetAttribute("id", field.Id.ToString().ToUpper());
                        fieldXmlElement.SetAttribute("Name", field.StaticName);
                        fieldXmlElement.SetAttribute("DisplayName", field.Title);
                        fieldXmlElement.SetAttribute("Hidden", field.Hidden.ToString());
                        fieldXmlElement.SetAttribute("Required", field.Required.ToString());
                        columnsXmlElement.AppendChild(fieldXmlElement);
                    }
                }

                contentTypesXmlElement = doc.CreateElement("contentTypes");
                listXmlElement.AppendChild(contentTypesXmlElement);

                // Only visible content types are listed, by id and Name. ImportList looks each one
                // up by Name among the web's available content types, so the target site must
                // already hold content types with these names.
                foreach (SPContentType contentType in list.ContentTypes)
                {
                    if (!contentType.Hidden)
                    {
                        fieldXmlElement = doc.CreateElement("contentType");
                        fieldXmlElement.SetAttribute("id", contentType.Id.ToString().ToUpper());
                        fieldXmlElement.SetAttribute("Name", contentType.Name);

                        contentTypesXmlElement.AppendChild(fieldXmlElement);
                    }
                }
            }
            return (CreateDoc) ? null : doc;
        }

        /// <summary>
        /// Writes one SPListItem element with one SPItem child per field, each holding the field's
        /// name, title, type and the item's value as text. Import does not recognise an SPListItem
        /// root child, so loading such a file reaches the message in its default case.
        /// </summary>
        protected XmlDocument ExportListItem(SPListItem spItem, XmlDocument doc)
        {
            bool CreateDoc = true;

            XmlElement DocRoot;
            XmlElement mySPListItem;
            XmlElement mySPItem;
            XmlElement myvalue;

            if (doc == null)
            {
                doc = CreateXMLDoc();
                CreateDoc = false;
            }

            DocRoot = doc.DocumentElement;

            mySPListItem = null;
            mySPItem = null;
            myvalue = null;

            mySPListItem = doc.CreateElement("SPListItem");

            foreach (SPField field in spItem.Fields)
            {
                mySPItem = doc.CreateElement("SPItem");
                mySPItem.SetAttribute("Name", field.StaticName);
                mySPItem.SetAttribute("DisplayName", field.Title);
                mySPItem.SetAttribute("Type", field.Type.ToString());

                myvalue = doc.CreateElement("Value");
                
                // A value that cannot be read, or that is null, makes this line throw. The
                // exception is swallowed, so the field still appears but with an empty Value
                // element.
                try
                {
                    myvalue.InnerText = spItem[field.StaticName].ToString();
                }
                catch (Exception)
                { 
                }

                mySPItem.AppendChild(myvalue);
                mySPListItem.AppendChild(mySPItem);                
            }

            // The item element is appended to the root only after all its fields have been built.
            DocRoot.AppendChild(mySPListItem);

            return (CreateDoc) ? null : doc;
        }
        #endregion

        /// <summary>
        /// Asks for a path with ExportFileName and then saves. A cancelled dialog gives an empty
        /// name, so nothing is written.
        /// </summary>
        public void SaveExportFile(XmlDocument doc)
        {
            SaveExportFile(ExportFileName(), doc);
        }
        /// <summary>
        /// Writes doc to fileName under a wait cursor. A null or empty name is skipped without a
        /// message, and any save error is shown in a message box rather than thrown to the caller.
        /// </summary>
        public void SaveExportFile(string fileName, XmlDocument doc)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                if (!String.IsNullOrEmpty(fileName))
                    doc.Save(fileName);
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.ToString());
            }
            finally
            {
                // The finally block restores the cursor on every path, including a failed save.
                Cursor.Current = Cursors.Default;
            }
        }
        
        /// <summary>
        /// Returns an empty string when no file was chosen. The shared OpenSaveFilePath starts at
        /// the application folder and is then updated to the folder of the last chosen file.
        /// </summary>
        protected string ExportFileName()
        {
            string fileName = string.Empty;

            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Filter = "XML file|*.xml";
                if (OpenSaveFilePath.Length == 0)
                    OpenSaveFilePath = Application.StartupPath;
                dialog.InitialDirectory = OpenSaveFilePath;

                // The dialog result is not checked. A cancelled dialog leaves FileName empty, and
                // the length test below relies on that.
                dialog.ShowDialog(this);

                if (dialog.FileName.Length > 0)
                {
                    fileName = dialog.FileName;
                    OpenSaveFilePath = System.IO.Path.GetDirectoryName(dialog.FileName);
                }
            }
            return fileName;
        }

        //IMPORT
        public XmlDocument Import(bool preview)
        {
            // This local shadows the OpenSaveFilePath member, so the folder kept by
            // ImportFileName is not overwritten with the returned name here.
            string OpenSaveFilePath = string.Empty;

            // This document is returned in every case. It holds the loaded file, or stays empty
            // when no file was chosen or loading failed, because exceptions are shown and not
            // rethrown.
            XmlDocument doc = new XmlDocument();

            try
            {
                Cursor.Current = Cursors.WaitCursor;
                // ImportFileName also moves the OpenSaveFilePath member to the chosen file's
                // folder. An empty result means the dialog was closed without a file.
                OpenSaveFilePath = ImportFileName();
                if (OpenSaveFilePath.Length > 0) 
                {
                    doc.Load(OpenSaveFilePath);

                    // The kind of file is judged by the first child of the root only, and the
                    // chosen import method then walks all children. The cast fails when that first
                    // child is not an element, for example a comment, and the error goes to the
                    // catch below.
                    XmlElement DocRoot = (XmlElement)doc.DocumentElement.ChildNodes[0];

                    // The names contentType and list match the elements the export methods write.
                    // Field matches SharePoint's own field schema element, which ImportColumn
                    // hands to AddFieldAsXml.
                    switch (DocRoot.Name)
                    {
                        case "contentType":
                            ImportContentType(doc, preview);
                            // The tree is refreshed after each recognised kind, whatever the
                            // preview flag is.
                            RefreshTree();
                            break;
                        case "Field":
                            ImportColumn(doc, preview);
                            RefreshTree();
                            break;
                        case "list":
                            ImportList(doc, preview);
                            RefreshTree();
                            break;
                        default:
                            MessageBox.Show("File not recognised as a contentType, column or list"); 
                            break;
                    }
                }

            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.ToString());
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
            return doc;

        }
        /// <summary>
        /// Handles the dialog the same way as ExportFileName, but with an open dialog. It returns
        /// an empty string when no file was chosen and moves the shared OpenSaveFilePath to the
        /// chosen file's folder.
        /// </summary>
        protected string ImportFileName()
        {
            string fileName = string.Empty;
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = "XML file|*.xml";
                if (OpenSaveFilePath.Length == 0)
                    OpenSaveFilePath = Application.StartupPath;
                dialog.InitialDirectory = OpenSaveFilePath;

                dialog.ShowDialog(this);

                if (dialog.FileName.Length > 0)
                {
                    fileName = dialog.FileName;
                    OpenSaveFilePath = System.IO.Path.GetDirectoryName(dialog.FileName);
                }
            }
            return fileName;
        }

        /// <summary>
        /// Adds each child element of the root as a site column of the selected node's web by
        /// passing its XML to AddFieldAsXml. An element is skipped with a message when a field with
        /// its ID or Name already exists, or when its Type is not a known field type. With preview
        /// set, those checks and messages still run but nothing is added.
        /// </summary>
        public void ImportColumn(System.Xml.XmlDocument doc, bool preview)
        {
            SPWeb web = null;

            try
            {
                // The node kind is told by the folder marker in its Tag: a web's Columns folder.
                if ((sb.SelectedNode != null) && (sb.SelectedNode.Tag.ToString() == WebContentType.Columns | sb.SelectedNode.Tag.ToString() == "Microsoft.SharePoint.SPFieldCollection"))
                {
                    Cursor.Current = Cursors.WaitCursor;
                    // The web comes from the parent node's Tag. If that Tag is not an SPWeb, web
                    // stays null and the whole import is skipped without a message;
                    // ImportContentType and ImportList follow the same pattern.
                    if (sb.SelectedNode.Parent.Tag is SPWeb)
                        web = (SPWeb)sb.SelectedNode.Parent.Tag;
                    if (web != null)
                    {
                        // Each child is handled inside its own try, so a failing element is
                        // reported and the loop moves on to the next one.
                        foreach (XmlElement node in doc.DocumentElement.ChildNodes)
                        {
                            XmlElement DocRoot = (XmlElement)node;
                            #region try adding column

                            try
                            {
                                bool ColumnExists = false;
                                bool ColumnType = false;

                                #region check if column exists
                                try
                                {
                                    // A missing ID attribute throws on .Value, and a malformed one
                                    // throws in the Guid constructor. Either way, the check falls
                                    // back to looking the field up by its Name attribute.
                                    ColumnExists = web.AvailableFields.Contains(new Guid(DocRoot.Attributes["ID"].Value));
                                }
                                catch
                                {
                                    ColumnExists = web.AvailableFields.ContainsField(DocRoot.Attributes["Name"].Value);
                                }
                                #endregion

                                #region check if the type exists
                                // ColumnType ends up true when the type is missing, that is when
                                // the lookup returned null or threw. With no Type attribute at
                                // all, nothing is checked and the element is treated as having a
                                // usable type.
                                if (DocRoot.Attributes["Type"] != null)
                                {
                                    try
                                    {
                                        SPFieldTypeDefinition myFieldType = web.FieldTypeDefinitionCollection[DocRoot.Attributes["Type"].Value];
                                        if (myFieldType == null)
                                            ColumnType = true;
                                    }
                                    catch (Exception)
                                    { 
                                        ColumnType = true;
                                    }
                                }
                                #endregion

                                // An existing field is tested first, so only one message is shown
                                // per element, and nothing is added in either case.
                                if (ColumnExists)
                                    System.Windows.Forms.MessageBox.Show(string.Format("SharePoint already contains a field called {0}.  To use this XML Defintion please remove the field from SharePoint and re-import or change the attribute \"ID\" to a new, unused GUID.", DocRoot.OuterXml));
                                else if (ColumnType)
                                    System.Windows.Forms.MessageBox.Show(string.Format("SharePoint does not contain type {0}.  Add the relevant feature to this site collection i.e.  \"ContentTypeSyndicationHub\".", DocRoot.OuterXml));
                                else
                                {
                                    // The test searches the whole outer XML text, child elements
                                    // included, for the exact text Version="1". For example,
                                    // Version="1" matches and the attribute is removed, while
                                    // Version="2" or Version="10" do not match and stay.
                                    if (DocRoot.OuterXml.IndexOf("Version=\"1\"") > -1)
                                        DocRoot.Attributes.RemoveNamedItem("Version");

                                    // Preview stops here. Before this point only the in-memory
                                    // document has changed, through the Version removal.
                                    if (!preview)
                                    {
                                        bool FieldAdded = true;
                                        // Lookup columns are found by a case-insensitive text
                                        // search of the element for type="lookup". The user then
                                        // picks the target list in DialogSelectLookupListForm, and
                                        // cancelling the dialog sets FieldAdded to false so the
                                        // column is not added.
                                        if ((DocRoot.OuterXml.ToLower().IndexOf("type=\"lookup\"")) > -1)
                                        {
                                            DialogSelectLookupListForm d = new DialogSelectLookupListForm();

                                            d.Web = web;
                                            d.FieldName = string.Format("{0} ({1})", DocRoot.Attributes["DisplayName"].Value, DocRoot.Attributes["Name"].Value);

                                            DialogResult dialogResult = d.ShowDialog(this.ParentForm);
                                            FieldAdded = (dialogResult == DialogResult.OK);

                                            // List and WebId are replaced only when the dialog
                                            // returned OK with a named list and a non-empty list
                                            // id. An OK without a selection keeps the values from
                                            // the file.
                                            if ((FieldAdded) && (!String.IsNullOrEmpty(d.SelectedList)) && (d.SelectedListId != Guid.Empty))
                                            {
                                                // This assumes the element already has List and
                                                // WebId attributes. A lookup definition without them
                                                // throws and is reported by the catch below.
                                                DocRoot.Attributes["List"].Value = d.SelectedListId.ToString().ToUpper();
                                                DocRoot.Attributes["WebId"].Value = web.ID.ToString();
                                            }
                                            d.Dispose();
                                        }

                                        // The namespace declaration is removed from the text so
                                        // that AddFieldAsXml gets a bare Field element. For an
                                        // element in namespace urn:x, the text xmlns="urn:x", with
                                        // its leading space, is removed.
                                        string myStr = DocRoot.OuterXml.Replace(string.Format(" xmlns=\"{0}\"", DocRoot.NamespaceURI), string.Empty);            

                                        System.Diagnostics.Debug.WriteLine("Add this XML:" + myStr);

                                        // Only the web's own Fields collection is changed, so the
                                        // column is created on the web of the selected node.
                                        if (FieldAdded)
                                             web.Fields.AddFieldAsXml(myStr);
                                    }
                                }
                            }
                            catch (Exception exc)
                            {
                                // The message carries the element's XML so the user can tell which
                                // column failed.
                                MessageBox.Show(string.Format("Import XML Error with: {0}, check to ensure this does not already exist.  Error: {1}", DocRoot.OuterXml, exc.ToString()));
                            }
                            #endregion
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.ToString());
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }

        }
        /// <summary>
        /// Creates each child element of the root as a content type on the selected node's web,
        /// derived from the parent named by ParentID or ParentName. It then attaches the fields
        /// listed in the element's fieldRefs child as field links. In preview mode the content type
        /// object is built and filled but never added, so nothing in SharePoint changes.
        /// </summary>
        public void ImportContentType(XmlDocument doc, bool preview)
        {
            SPWeb web = null;
            try
            {
                // The node is accepted when its Tag text is the content types folder marker, or
                // the type name of a list of syndication hub history items.
                if ((sb.SelectedNode != null) && ((sb.SelectedNode.Tag.ToString() == WebContentType.ContentTypes) | (sb.SelectedNode.Tag.ToString() == "System.Collections.Generic.List`1[Microsoft.SharePoint.SPContentTypeSyndicationHubHistoryItem]")))
                {
                    Cursor.Current = Cursors.WaitCursor;
                    if (sb.SelectedNode.Parent.Tag is SPWeb)
                        web = (SPWeb)sb.SelectedNode.Parent.Tag;
                    if (web != null)
                    {
                        foreach (XmlElement node in doc.DocumentElement.ChildNodes)
                        {
                            XmlElement DocRoot = (XmlElement)node;

                            SPContentType myContentType;
                            SPContentType contentType;
                            bool CtAdded;

                            #region get parent content type
                            // ParentID is required here. A file exported with _exportContentTypesUseSimpleXML set has no
                            // ParentID and fails on this line for the whole file.
                            myContentType = web.AvailableContentTypes[new SPContentTypeId(DocRoot.Attributes["ParentID"].Value)];

                            // When the id lookup returns null and a ParentName is present, the
                            // parent is looked up by name. A failing name lookup becomes a "Parent
                            // Content Type NOT Found" exception, which leaves this loop and ends
                            // the whole import in the outer catch.
                            try
                            {
                                if ((DocRoot.Attributes["ParentName"] != null) && (myContentType == null))
                                    myContentType = web.AvailableContentTypes[DocRoot.Attributes["ParentName"].Value];
                            }
                            catch (Exception)
                            {
                                throw new Exception(String.Format("Parent Content Type {0} NOT Found", DocRoot.Attributes["ParentName"].Value));
                            }
                            #endregion

                            // The object is built from the parent, the web's collection and the
                            // file's Name before the name is checked below. The exported id
                            // attribute plays no part.
                            contentType = new SPContentType(myContentType, web.ContentTypes, DocRoot.Attributes["Name"].Value);

                            CtAdded = false;

                            // An empty Name skips the element with a message. A missing Name
                            // attribute has already thrown at the constructor and ended the import
                            // through the outer catch.
                            if (DocRoot.Attributes["Name"].Value.Length > 0)
                            {
                                contentType.Description = DocRoot.Attributes["Description"].Value;
                                contentType.Group = DocRoot.Attributes["Group"].Value;
                                // Boolean.Parse accepts True or False in any letter case, as
                                // ExportContentType writes them. Any other text throws and ends
                                // the import through the outer catch.
                                contentType.Sealed = Boolean.Parse(DocRoot.Attributes["Sealed"].Value);
                                contentType.Hidden = Boolean.Parse(DocRoot.Attributes["Hidden"].Value);
                                contentType.ReadOnly = Boolean.Parse(DocRoot.Attributes["ReadOnly"].Value);

                                if (!preview)
                                {
                                    try
                                    {
                                        // The content type must be in web.ContentTypes before its
                                        // field links are saved. CtAdded records success, so the
                                        // Update below runs only for a content type that was
                                        // actually added.
                                        web.ContentTypes.Add(contentType);
                                        CtAdded = true;
                                    }
                                    catch (Exception exc)
                                    {
                                        MessageBox.Show(exc.ToString());
                                    }
                                }
                                // Only the first child is read as the list of field references,
                                // matching the layout ExportContentType writes in attribute form.
                                if (DocRoot.ChildNodes.Count > 0)
                                {
                                    foreach (XmlElement myNode in DocRoot.ChildNodes[0].ChildNodes)
                                    {
                                        // Fields are matched by the Name attribute among the web's
                                        // available fields. Names the web does not know are
                                        // skipped without a message.
                                        if (web.AvailableFields.ContainsField(myNode.Attributes["Name"].Value))
                                        {
                                            SPFieldLink mySPFieldLink = new SPFieldLink(web.AvailableFields.GetField(myNode.Attributes["Name"].Value));

                                            mySPFieldLink.DisplayName = myNode.Attributes["DisplayName"].Value;
                                            // Required and Hidden are each set in their own try,
                                            // so a missing or unparsable value leaves that
                                            // property as the new link has it, while the other
                                            // value is still applied.
                                            try
                                            {
                                                mySPFieldLink.Required = Boolean.Parse(myNode.Attributes["Required"].Value);
                                            }
                                            catch
                                            { 
                                            }
                                            try
                                            {
                                                mySPFieldLink.Hidden = Boolean.Parse(myNode.Attributes["Hidden"].Value);
                                            }
                                            catch
                                            { 
                                            }

                                            // A failed Add is ignored, so the remaining fields are
                                            // still attached.
                                            try
                                            {
                                                contentType.FieldLinks.Add(mySPFieldLink);
                                            }
                                            catch
                                            { 
                                            }

                                        }
                                    }
                                }
                                // Update(true) saves the added field links and also asks
                                // SharePoint to push the change down to content types that inherit
                                // from this one.
                                if (!preview && CtAdded)
                                {
                                    try
                                    {
                                        contentType.Update(true);
                                    }
                                    catch (Exception exc)
                                    {
                                        MessageBox.Show(exc.ToString());
                                    }
                                }
                            }
                            else
                                MessageBox.Show(String.Format("No Content Type Name Attribute Found for {0}", DocRoot.OuterXml));
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.ToString());
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }

        }

        /// <summary>
        /// Creates each child element of the root as a new list on the selected node's web, sets
        /// the list options from its attributes, and replaces the new list's content types with
        /// those named in its contentTypes child. Preview does nothing for lists, because every
        /// step sits under the !preview test. The selected node's Tag text must equal
        /// Messages.SPE_LIST.
        /// </summary>
        public void ImportList(System.Xml.XmlDocument doc, bool preview)
        {
            SPWeb web = null;

            try
            {
                if ((sb.SelectedNode != null) && (sb.SelectedNode.Tag.ToString() == Messages.SPE_LIST))
                {
                    Cursor.Current = Cursors.WaitCursor;
                    if (sb.SelectedNode.Parent.Tag is SPWeb)
                        web = (SPWeb)sb.SelectedNode.Parent.Tag;
                    if (web != null)
                    {
                        foreach (XmlElement node in doc.DocumentElement.ChildNodes)
                        {
                            XmlElement DocRoot = (XmlElement)node;

                            if (!preview)
                            {
                                // listId stays Guid.Empty when the template is not found or Add
                                // throws. The test below then skips the property and content type
                                // steps for this element.
                                Guid listId = new Guid();

                                try
                                {
                                    SPListTemplate myListTemplate = null;

                                    // The numeric ListTemplateType and the web's language go to
                                    // GetListTemplate, and the returned name is the key into
                                    // web.ListTemplates.
                                    string listTemplateType = GetListTemplate(int.Parse(DocRoot.Attributes["ListTemplateType"].Value), web.Language);

                                    try
                                    {
                                        // A template that cannot be found is reported and
                                        // myListTemplate stays null, so no list is created for
                                        // this element.
                                        myListTemplate = web.ListTemplates[listTemplateType];
                                    }
                                    catch (Exception)
                                    {
                                        System.Windows.Forms.MessageBox.Show(string.Format("The List Type (FeatureId - {0}, ListTemplateType - {1}, Web Culture - '{2}') inside the file cannot be found.  Can not be created.  Please also install the relevant feature and check the Web Culture is the same as the File Culture.", DocRoot.Attributes["ListTemplateType"].Value, listTemplateType, web.Language));
                                    }
                                    if (myListTemplate != null)
                                    {
                                        // Without a Url attribute, the url is a fixed prefix
                                        // joined to the title; for example, a Title of Tasks gives
                                        // dummyTiltleNameTasks.
                                        string URL = "dummyTiltleName" + DocRoot.Attributes["Title"].Value;
                                        if (DocRoot.Attributes["Url"] != null)
                                            URL = DocRoot.Attributes["Url"].Value;
                                        // The template object itself is not passed. Add receives
                                        // the feature id and template number from the file, with
                                        // the ListTemplateType text passed again as the document
                                        // template argument.
                                        listId = web.Lists.Add(
                                                DocRoot.Attributes["Title"].Value
                                                , DocRoot.Attributes["Description"].Value
                                                , URL  //must need this else creates a url from title/description
                                                , DocRoot.Attributes["FeatureID"].Value
                                                , int.Parse(DocRoot.Attributes["ListTemplateType"].Value)
                                            , DocRoot.Attributes["ListTemplateType"].Value);
                                    }
                                }
                                catch (Exception exc)
                                {
                                    MessageBox.Show(string.Format("{0}\n{1}", exc.ToString(), DocRoot.OuterXml));
                                }

                                if (listId != new Guid())
                                {    
                                    SPList newList = web.Lists[listId];
                                    #region set properties
                                    // ContentTypesEnabled has no null check, so it must be present
                                    // in the file. Each of the other options is applied only when
                                    // its attribute is present.
                                    newList.ContentTypesEnabled = bool.Parse(DocRoot.Attributes["ContentTypesEnabled"].Value);
                                    if (DocRoot.Attributes["OnQuickLaunch"] != null)
                                        newList.OnQuickLaunch = bool.Parse(DocRoot.Attributes["OnQuickLaunch"].Value);
                                    if (DocRoot.Attributes["FolderCreation"] != null)
                                        newList.EnableFolderCreation = bool.Parse(DocRoot.Attributes["FolderCreation"].Value);
                                    if (DocRoot.Attributes["enableSyndication"] != null)
                                        newList.EnableSyndication = bool.Parse(DocRoot.Attributes["enableSyndication"].Value);
                                    if (DocRoot.Attributes["allowEveryoneViewItems"] != null)
                                        newList.AllowEveryoneViewItems = bool.Parse(DocRoot.Attributes["allowEveryoneViewItems"].Value);
                                    if (DocRoot.Attributes["NoCrawl"] != null)
                                        newList.NoCrawl = bool.Parse(DocRoot.Attributes["NoCrawl"].Value);
                                    if (DocRoot.Attributes["EnableAttachments"] != null)
                                        newList.EnableAttachments = bool.Parse(DocRoot.Attributes["EnableAttachments"].Value);
                                    if (DocRoot.Attributes["EnableVersioning"] != null)
                                        newList.EnableVersioning = bool.Parse(DocRoot.Attributes["EnableVersioning"].Value);
                                    if (DocRoot.Attributes["EnableMinorVersion"] != null)
                                        newList.EnableMinorVersions = bool.Parse(DocRoot.Attributes["EnableMinorVersion"].Value);
                                    if (DocRoot.Attributes["EnableModeration"] != null)
                                        newList.EnableModeration = bool.Parse(DocRoot.Attributes["EnableModeration"].Value);
                                    if (DocRoot.Attributes["ForceCheckOut"] != null)
                                        newList.ForceCheckout = bool.Parse(DocRoot.Attributes["ForceCheckOut"].Value);
                                    // The number that ExportList wrote with format D is cast
                                    // straight back to DraftVisibilityType.
                                    if (DocRoot.Attributes["DraftVisibilityType"] != null)
                                        newList.DraftVersionVisibility = (DraftVisibilityType)int.Parse(DocRoot.Attributes["DraftVisibilityType"].Value);

                                    // This first Update saves the options, including
                                    // ContentTypesEnabled, before the content type collection is
                                    // changed below.
                                    newList.Update(true);
                                    #endregion
                                    
                                    // Whenever the element has children, every content type the
                                    // new list got from its template is removed before the ones
                                    // from the file are added, so the list ends up with only the
                                    // file's content types.
                                    if (DocRoot.ChildNodes.Count > 0)
                                    {
                                        // Deleting from the last index down keeps the remaining
                                        // indexes valid; for a list with 3 content types, the
                                        // deletes run at 2, 1 and 0.
                                        for (int i = newList.ContentTypes.Count - 1; i >= 0; i--)
                                        { 
                                            newList.ContentTypes.Delete(newList.ContentTypes[i].Id);
                                        }

                                        // Only the contentTypes child is used here; the fieldRefs
                                        // block written by ExportList is passed over.
                                        foreach (XmlElement myNode in DocRoot.ChildNodes)
                                        {
                                            if (myNode.Name == "contentTypes") 
                                            { 
                                                foreach (XmlElement myNodeChild in myNode.ChildNodes)
                                                {
                                                    try
                                                    {
                                                        SPContentType contentType = null;

                                                        try
                                                        {
                                                            // Content types are matched by Name among the web's
                                                            // available ones. A failing lookup shows a message
                                                            // and that entry is skipped, and a failing Add shows
                                                            // the outer message instead.
                                                            contentType = web.AvailableContentTypes[myNodeChild.Attributes["Name"].Value];
                                                        }
                                                        catch (Exception)
                                                        {
                                                            MessageBox.Show(string.Format("Content Type '{0}' not found, please check it is present in the SharePoint site collection.", myNodeChild.OuterXml));
                                                        }
                                                        if (contentType != null)
                                                            newList.ContentTypes.Add(contentType);
                                                    }
                                                    catch (Exception)
                                                    {
                                                       MessageBox.Show(string.Format("Error Adding Content Type '{0}'.", myNodeChild.OuterXml));
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // The second Update saves the content type changes.
                                    newList.Update(true);
                                }
                            }
                        }
                   }
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.ToString());
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }

        }

        /// <summary>
        /// Copies a stored DefinitionCTS value between two rows of contentType2, using the
        /// ContentCreatorReader connection string. It reads the row whose tp_ID ends with the
        /// field's id and writes those bytes into the row whose tp_ID ends with the hex text in
        /// definition, both limited to tp_Scope IS NULL. Nothing is written when the source row is
        /// missing or holds no bytes, and any error is shown in a message box.
        /// </summary>
        protected void UpdateFieldDefinition(SPField field, string contentTypeId, string definition)
        {
            try
            {
                using (SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["ContentCreatorReader"].ConnectionString))
                {
                    cn.Open();
                    using (SqlCommand sCmd = new SqlCommand())
                    {
                        sCmd.Connection = cn;
                        // The field id is put into the query text. That is possible because a
                        // Guid's "N" form holds only hex digits, no hyphens.
                        sCmd.CommandText = string.Format("SELECT DefinitionCTS FROM contentType2 WHERE tp_ID = 0x55555555555555555555555555555555{0} AND tp_Scope IS NULL", field.Id.ToString("N").ToUpper());

                        // ExecuteScalar returns null when no row matches, and the test below
                        // treats that like an empty value.
                        byte[] bytes = (byte[])sCmd.ExecuteScalar();
                        if ((bytes != null) && (bytes.Length > 0))
                        {
                            // The same command object is reused for the update, which is
                            // parameterised and sends both values as varbinary.
                            sCmd.CommandText = "UPDATE contentType2 SET DefinitionCTS = @field WHERE tp_ID = @id AND tp_Scope IS NULL";
                            SqlParameter field_param = sCmd.Parameters.Add("@field", System.Data.SqlDbType.VarBinary);
                            field_param.Value = bytes;
                            SqlParameter id_param = sCmd.Parameters.Add("@id", System.Data.SqlDbType.VarBinary);
                            // The target id is the same fixed prefix joined to definition and
                            // converted to bytes, so definition must be hex digits. A 32-digit
                            // suffix gives 32 bytes in all, 16 from the prefix and 16 from the
                            // suffix.
                            id_param.Value = HexToBytes("55555555555555555555555555555555" + definition);
                            int i = sCmd.ExecuteNonQuery();
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.ToString());
            }
        }

        /// <summary>
        /// Converts hex text to bytes two digits at a time. Odd-length text gets a leading 0 first,
        /// so ABC becomes 0ABC and yields the two bytes 0x0A and 0xBC. A character that is not a
        /// hex digit makes byte.Parse throw a FormatException.
        /// </summary>
        private static byte[] HexToBytes(string hex)
        {
            if (hex.Length % 2 != 0)
                hex = "0" + hex;
            byte[] result = new byte[hex.Length / 2];
            for (int n = 0; n < result.Length; n++)
                result[n] = byte.Parse(hex.Substring(n * 2, 2), System.Globalization.NumberStyles.AllowHexSpecifier, System.Globalization.CultureInfo.InvariantCulture);
            return result;
        }
    }
}
