    /*
     * Builds XML exports of SharePoint columns, content types, lists, list items, files and
     * folders picked in the explorer tree, choosing the exporter from each tree node's Tag. Every
     * export ends up inside a single "Root" element carrying Version="0.1". Group nodes, whose Tag
     * is the text "FieldGroups" or "ContentTypeGroups", export all their child nodes into one
     * shared document. The batch exporters create that document first and then pass it to the
     * single-item exporters, which append to it. Column export either copies each field's
     * SchemaXml as it is or writes a custom "Column" element, depending on the
     * ExportColumnsUseSchemaXML flag.
     */
    using System;
    using System.Collections.Generic;
    using System.Text;

    using Microsoft.SharePoint;
    using System.Xml;
    using System.Windows.Forms;

    namespace MOSSControls
    {
        public partial class SPSiteExplorer 
        {
            /// <summary>
            /// Exports every checked node, or the tree's selected node when nothing is checked, and
            /// returns null when there is nothing to export.
            /// </summary>
            public XmlDocument Export()
            {
                XmlDocument xmlDoc = null;
                System.Text.StringBuilder xmlCollection = new StringBuilder();

                // When nodes are checked, each one is exported on its own. Only the children of
                // each export's root are kept, so that all the results can be wrapped in a single
                // new Root element.
                if (checkedNodes.Count > 0)
                {
                    foreach (System.Windows.Forms.TreeNode node in checkedNodes)
                    {
                        // This method can show a message box and return null for a node whose Tag
                        // it does not recognise, so the null check below is needed.
                        xmlDoc = Export(node);

                        // InnerXml leaves out each document's own Root wrapper. For example, two
                        // checked columns give "<Column .../><Column .../>", which is then wrapped
                        // again once.
                        if (xmlDoc != null && xmlDoc.DocumentElement != null)
                            xmlCollection.Append(xmlDoc.DocumentElement.InnerXml);
                    }

                    // If every checked node gave empty XML, xmlDoc is not rebuilt and still holds
                    // whatever the last node's export returned.
                    if (xmlCollection.Length > 0)
                    {
                        xmlDoc = CreateXMLDoc(xmlCollection.ToString());
                    }
                }
                else
                    xmlDoc = Export(sb.SelectedNode);

                return xmlDoc;
            }

            /// <summary>
            /// Chooses an exporter from the node's Tag. Group nodes are matched by their Tag text,
            /// and object nodes by the SharePoint type of their Tag. Types that cannot be exported,
            /// and a missing node or Tag, produce a message box and a null result.
            /// </summary>
            public XmlDocument Export(System.Windows.Forms.TreeNode node)
            {
                XmlDocument xmlDoc = null;

                if (node != null && node.Tag != null)
                {
                    // The string cases only match group nodes whose Tag is that exact text. Tags
                    // that are SharePoint objects fall through to the type checks in default.
                    switch (node.Tag.ToString())
                    {
                        case "FieldGroups":
                            xmlDoc = ExportColumn(node.Nodes);
                            break;
                        case "ContentTypeGroups":
                            xmlDoc = ExportContentType(node.Nodes);
                            break;
                        default:
                            // Each exporter here gets a null document, so it creates and returns
                            // its own document.
                            if (node.Tag is SPContentType)
                                xmlDoc = ExportContentType((SPContentType)node.Tag, null);
                            else if (node.Tag is SPField)
                            {
                                xmlDoc = ExportColumn(node);
                            }
                            else if (node.Tag is SPList)
                            {
                                xmlDoc = ExportList((SPList)node.Tag, null);

                            }
                            else if (node.Tag is SPListItem)
                            {
                                xmlDoc = ExportListItem((SPListItem)node.Tag, null);
                            }
                            else if (node.Tag is SPFile)
                            {
                                // Files and folders are exported through their backing list item,
                                // so they share the list item exporter.
                                xmlDoc = ExportListItem(((SPFile)node.Tag).Item, null);
                            }
                            else if (node.Tag is SPFolder)
                            {
                                xmlDoc = ExportListItem(((SPFolder)node.Tag).Item, null);
                            }
                            else
                                MessageBox.Show(this, "No XML exported for '" + node.Text + "'. Exportable types: Column, ContentType, List, ListItem, File, Folder");
                            break;
                    }
                }
                else
                    MessageBox.Show(this, "No node selected");


                return xmlDoc;
            }

            /// <summary>
            /// Returns a new document whose only content is an empty Root element with
            /// Version="0.1", ready for the exporters to append elements to.
            /// </summary>
            protected XmlDocument CreateXMLDoc()
            {
                XmlDocument xmlDoc = new XmlDocument();

                XmlElement rootElement = xmlDoc.DocumentElement;
                rootElement = xmlDoc.CreateElement("Root");
                rootElement.SetAttribute("Version", "0.1");

                xmlDoc.AppendChild(rootElement);

                return xmlDoc;
            }

            /// <summary>
            /// The fragment is wrapped in Root as text and then parsed, so it must be well-formed
            /// XML content. If it is not, LoadXml throws an XmlException.
            /// </summary>
            protected XmlDocument CreateXMLDoc(string xml)
            {
                XmlDocument xmlDoc = new XmlDocument();


                System.Text.StringBuilder xmlCollection = new StringBuilder();
                xmlCollection.Append("<Root Version=\"0.1\">");
                xmlCollection.Append(xml);
                xmlCollection.Append("</Root>");

                xmlDoc.LoadXml(xmlCollection.ToString());
                return xmlDoc;
            }

            /// <summary>
            /// Exports the columns of a group node, or a single field node. Any other Tag returns
            /// null without a message.
            /// </summary>
            public XmlDocument ExportColumn(System.Windows.Forms.TreeNode node)
            {
                XmlDocument xmlDoc = null;

                if (node != null && node.Tag != null)
                {
                    switch (node.Tag.ToString())
                    {
                        case "FieldGroups":
                            xmlDoc = ExportColumn(node.Nodes);
                            break;
                        default:
                            if (node.Tag is SPField)
                            {
                                // With the flag set, the field's own SchemaXml is copied unchanged
                                // instead of building the shorter custom Column element.
                                if (ExportColumnsUseSchemaXML)
                                {
                                    xmlDoc = ExportColumnUseSchemaXML((SPField)node.Tag);
                                }
                                else
                                    xmlDoc = ExportColumn((SPField)node.Tag, null);
                            }

                            break;
                    }
                }

                return xmlDoc;
            }

            /// <summary>
            /// Wraps a single field's SchemaXml in Root and parses it. A field whose SchemaXml is
            /// not well-formed makes LoadXml throw.
            /// </summary>
            protected XmlDocument ExportColumnUseSchemaXML(SPField field)
            {
                XmlDocument xmlDoc = new XmlDocument();

                System.Text.StringBuilder xmlCollection = new StringBuilder();
                xmlCollection.Append("<Root Version=\"0.1\">");
                xmlCollection.Append(field.SchemaXml);
                xmlCollection.Append("</Root>");

                xmlDoc.LoadXml(xmlCollection.ToString());

                return xmlDoc;
            }

            /// <summary>
            /// The group's field nodes are exported, and each one's Tag must be an SPField or the
            /// cast throws.
            /// </summary>
            protected XmlDocument ExportColumnUseSchemaXML(System.Windows.Forms.TreeNodeCollection fieldNodes)
            {
                XmlDocument xmlDoc = new XmlDocument();

                System.Text.StringBuilder xmlCollection = new StringBuilder();
                xmlCollection.Append("<Root Version=\"0.1\">");

                foreach (System.Windows.Forms.TreeNode node in fieldNodes)
                {
                    xmlCollection.Append(((SPField)node.Tag).SchemaXml);
                }

                xmlCollection.Append("</Root>");

                xmlDoc.LoadXml(xmlCollection.ToString());

                return xmlDoc;
            }

            /// <summary>
            /// The empty document from CreateXMLDoc is replaced by a fresh one when SchemaXml mode
            /// is on. Otherwise each field appends its Column element to it.
            /// </summary>
            protected XmlDocument ExportColumn(System.Windows.Forms.TreeNodeCollection fieldNodes)
            {
                XmlDocument xmlDoc = CreateXMLDoc();

                if (ExportColumnsUseSchemaXML)
                {
                    xmlDoc = ExportColumnUseSchemaXML(fieldNodes);
                }
                else
                {
                    foreach (System.Windows.Forms.TreeNode node in fieldNodes)
                    {
                        // The return value is ignored here: when it is given a document,
                        // ExportColumn appends to it and returns null.
                        ExportColumn((SPField)node.Tag, xmlDoc);
                    }
                }

                return xmlDoc;
            }

            /// <summary>
            /// Writes one Column element for the field under the document's root. With a null doc
            /// it creates a new Root document and returns it. With a caller's doc it appends to
            /// that doc and returns null, so the caller keeps using its own reference.
            /// </summary>
            protected XmlDocument ExportColumn(SPField field, XmlDocument doc)
            {
                System.Xml.XmlDocument xmlDoc;
                System.Xml.XmlElement rootElement;
                System.Xml.XmlElement columnElement = null;
                System.Xml.XmlElement columnElement2 = null;

                bool fullColumn = true;

                if (doc == null)
                {
                    xmlDoc = CreateXMLDoc();
                    fullColumn = false;
                }
                else
                    xmlDoc = doc;

                rootElement = xmlDoc.DocumentElement;

                columnElement = xmlDoc.CreateElement("Column");


                // Booleans are written as "TRUE"/"FALSE" by upper-casing bool.ToString(). Sealed
                // and Hidden are only written when they are true.
                columnElement.SetAttribute("ID", field.Id.ToString().Trim());
                columnElement.SetAttribute("Name", field.Title);
                columnElement.SetAttribute("StaticName", field.StaticName);
                columnElement.SetAttribute("InternalName", field.InternalName);
                columnElement.SetAttribute("Group", field.Group);
                columnElement.SetAttribute("Type", field.Type.ToString());
                columnElement.SetAttribute("Required", field.Required.ToString().ToUpper());
                if (field.Sealed)
                    columnElement.SetAttribute("Sealed", field.Sealed.ToString().ToUpper());
                if (field.Hidden)
                    columnElement.SetAttribute("Hidden", field.Hidden.ToString().ToUpper());



                // A DefaultValue child element is added only when the field has a non-empty
                // default.
                if (!string.IsNullOrEmpty(field.DefaultValue))
                {
                    columnElement2 = xmlDoc.CreateElement("DefaultValue");
                    columnElement2.InnerText = field.DefaultValue;
                    columnElement.AppendChild(columnElement2);
                }


                // Type-specific attributes are chosen by the field type's name. Types not listed
                // here get only the common attributes above.
                switch (field.Type.ToString())
                {
                    case "Choice":
                        SPFieldChoice cField = (SPFieldChoice)field;
                        columnElement.SetAttribute("Format", cField.EditFormat.ToString());
                        // Casting to SPFieldMultiChoice gives access to FillInChoice and Choices.
                        // Each choice becomes a Choice child of a Choices element, which is only
                        // added when at least one choice exists.
                        columnElement.SetAttribute("FillInChoice", ((SPFieldMultiChoice)cField).FillInChoice.ToString().ToUpper());
                        if (((SPFieldMultiChoice)cField).Choices.Count > 0)
                        {
                            columnElement2 = xmlDoc.CreateElement("Choices");
                            foreach (string c in ((SPFieldMultiChoice)cField).Choices)
                            {
                                System.Xml.XmlElement choicesElement = xmlDoc.CreateElement("Choice");
                                choicesElement.InnerText = c;
                                columnElement2.AppendChild(choicesElement);
                            }

                            columnElement.AppendChild(columnElement2);
                        }


                        break;
                    case "MultiChoice":
                        SPFieldMultiChoice mField = (SPFieldMultiChoice)field;
                        columnElement.SetAttribute("FillInChoice", mField.FillInChoice.ToString().ToUpper());
                        if (mField.Choices.Count > 0)
                        {
                            columnElement2 = xmlDoc.CreateElement("Choices");
                            foreach (string c in mField.Choices)
                            {
                                System.Xml.XmlElement choicesElement = xmlDoc.CreateElement("Choice");
                                choicesElement.InnerText = c;
                                columnElement2.AppendChild(choicesElement);
                            }

                            columnElement.AppendChild(columnElement2);
                        }

                        break;
                    case "Lookup":
                        SPFieldLookup lField = (SPFieldLookup)field;

                        // Asks the user with a Yes/No dialog for every lookup field, so exporting
                        // a group that has several lookup columns prompts once for each of them.
                        if (MessageBox.Show("Do you want to export the columns of the child lookup list?", "Export Lookup", MessageBoxButtons.YesNo) == DialogResult.Yes)
                        {
                            columnElement2 = xmlDoc.CreateElement("Lookup");
                            columnElement2.SetAttribute("AllowMultipleValues", lField.AllowMultipleValues.ToString());
                            columnElement2.SetAttribute("LookupField", lField.LookupField);
                            // LookupList holds the lookup list's GUID as text. The list title is
                            // resolved through the lookup web, and that web is disposed as soon as
                            // the title has been read.
                            if (lField.LookupList != null)
                            {
                                columnElement2.SetAttribute("LookupList", lField.LookupList);
                                // The lookup list's title is read through siteObject.AllWebs, using the
                                // lookup web id and the list GUID.
                                using (SPWeb lookupWeb = siteObject.AllWebs[lField.LookupWebId])
                                    columnElement2.SetAttribute("LookupTitle", lookupWeb.Lists[new Guid(lField.LookupList)].Title);
                            }
                            // LookupWebId is written whether or not a lookup list is set.
                            columnElement2.SetAttribute("LookupWebId", lField.LookupWebId.ToString().Trim());

                            columnElement.AppendChild(columnElement2);
                        }
                        else
                        {
                            // When the user answers No, only the list and field are recorded, as
                            // attributes on the Column itself rather than on a nested Lookup
                            // element.
                            columnElement.SetAttribute("LookupList", lField.LookupList);
                            columnElement.SetAttribute("LookupField", lField.LookupField);
                        }

                        break;
                    case "DateTime":
                        SPFieldDateTime dField = (SPFieldDateTime)field;
                        columnElement.SetAttribute("Format", dField.DisplayFormat.ToString());

                        break;
                    case "Number":
                        SPFieldNumber nField = (SPFieldNumber)field;
                        columnElement.SetAttribute("DisplayFormat", nField.DisplayFormat.ToString());

                        // A bound is written only when it is narrower than the double range. For
                        // example, a field with MaximumValue 100 gets Max="100", while an
                        // unbounded field gets no Max attribute.
                        if (nField.MaximumValue < double.MaxValue)
                            columnElement.SetAttribute("Max", nField.MaximumValue.ToString());
                        if (nField.MinimumValue > double.MinValue)
                            columnElement.SetAttribute("Min", nField.MinimumValue.ToString());
                        if (nField.ShowAsPercentage)
                            columnElement.SetAttribute("Percentage", nField.ShowAsPercentage.ToString().ToUpper());

                        break;
                    case "URL":
                        SPFieldUrl uField = (SPFieldUrl)field;
                        columnElement.SetAttribute("Format", uField.DisplayFormat.ToString());

                        break;
                    case "User":
                    case "UserMulti":
                        SPFieldUser puField = (SPFieldUser)field;
                        columnElement.SetAttribute("SelectionMode", puField.SelectionMode.ToString());
                        columnElement.SetAttribute("SelectionGroup", puField.SelectionGroup.ToString());
                        break;
                    case "Note":
                        SPFieldMultiLineText txField = (SPFieldMultiLineText)field;
                        columnElement.SetAttribute("RichText", txField.RichText.ToString().ToUpper());
                        columnElement.SetAttribute("RichTextMode", txField.RichTextMode.ToString());
                        columnElement.SetAttribute("UnlimitedLengthInDocumentLibrary", txField.UnlimitedLengthInDocumentLibrary.ToString().ToUpper());
                        break;
                    case "Text":
                        SPFieldText tField = (SPFieldText)field;
                        // MaxLength is only written when it is below 255. A length of 255 or more
                        // leaves out the Max attribute.
                        if (tField.MaxLength < 255)
                            columnElement.SetAttribute("Max", tField.MaxLength.ToString());
                        break;
                }

                rootElement.AppendChild(columnElement);

                return (fullColumn ? null : xmlDoc);
            }

            /// <summary>
            /// Exports the tree's selected node when it is a content type group or a single content
            /// type. Any other selection returns null without a message.
            /// </summary>
            public XmlDocument ExportContentType()
            {
                XmlDocument xmlDoc = null;

                if (sb.SelectedNode != null && sb.SelectedNode.Tag != null)
                {
                    switch (sb.SelectedNode.Tag.ToString())
                    {
                        case "ContentTypeGroups":
                            xmlDoc = ExportContentType(sb.SelectedNode.Nodes);
                            break;
                        default:
                            if (sb.SelectedNode.Tag is SPContentType)
                                xmlDoc = ExportContentType((SPContentType)sb.SelectedNode.Tag, null);

                            break;
                    }
                }

                return xmlDoc;

            }

            /// <summary>
            /// The group's content type nodes are exported, and each one's Tag must be an
            /// SPContentType.
            /// </summary>
            protected XmlDocument ExportContentType(System.Windows.Forms.TreeNodeCollection contentTypeNodes)
            {
                XmlDocument xmlDoc = CreateXMLDoc();

                foreach (System.Windows.Forms.TreeNode node in contentTypeNodes)
                {
                    // Each call appends to the shared document, so the single document returned
                    // holds every content type in the group.
                    ExportContentType((SPContentType)node.Tag, xmlDoc);
                }

                return xmlDoc;
            }
        }
    }
