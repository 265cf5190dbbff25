/*
 * Fills a WinForms tree with the contents of a SharePoint site, either from the server object
 * model (SPWeb, SPList, SPField, SPContentType) or from XML that WSWrapper returns for a URL and
 * the shared credentials. The Sort helpers group fields, content types or webs into SortedList
 * maps keyed by group, name or URL. The Bind and Add methods then walk those maps in key order to
 * add group nodes and leaf nodes. Each node's Tag holds a SharePoint object, a marker string or a
 * MOSSList value that identifies it, and the MOSSObjects flags decide which child nodes appear.
 * Most errors are shown in a message box or written to Debug output, so one bad entry does not
 * stop the rest of the tree from loading.
 */
using System;
using System.Diagnostics;
using System.Xml;
using System.Xml.XPath;
using System.Windows.Forms;
using System.Web;
using System.Text;
using System.ComponentModel;
using Microsoft.SharePoint;
using System.Collections;
using System.Collections.Generic;

namespace MOSSControls {
  public partial class SPSiteExplorer : UserControl {

    #region Protected methods

    protected void BindList(SPList list, TreeNode listsNode, TreeNode existingListNode) {
      // The body runs for a document library when the Libraries flag is set, and for any other list
      // when the Lists flag is set. Otherwise the list is skipped and no node is added.
      if((MOSSObjects & (list.BaseType == SPBaseType.DocumentLibrary ? MOSSObjectsEnum.Libraries : MOSSObjectsEnum.Lists)) != 0) {
        // The path names the marker class: the Tags below are the MOSSList markers, such as
        // MOSSList.Forms ("MOSSList.Forms"), which the click handler switches on.
        string path = "MOSSList";
        // If a node is passed in, its text is kept, and the child nodes below are appended to
        // whatever it already holds. Otherwise a label such as "Tasks (5 hidden )" is built, or
        // "Tasks (5 )" when the list is not hidden.
        TreeNode listNode = null;
        if(existingListNode != null)
          listNode = existingListNode;
        else
          listNode = listsNode.Nodes.Add(string.Format("{0} ({1} {2})", list.Title, list.ItemCount, list.Hidden ? "hidden " : string.Empty));
        if(list.Hidden)
          listNode.ForeColor = System.Drawing.Color.Gray;
        // The list node's Tag is the SPList itself, while its children carry marker strings,
        // MOSSList values or an SPFolder. Code that reads the Tags must therefore tell them apart
        // by type.
        listNode.Tag = list;
        listNode.ImageIndex = 12;
        listNode.SelectedImageIndex = 12;
        // Only libraries switch the marker prefix and get a Files node. The Files node carries the
        // plain string "Files", whatever the prefix.
        if(list.BaseType == SPBaseType.DocumentLibrary) {
          // For libraries the child tags become the DocumentLibrary markers, for example
          // "DocumentLibrary.Forms" rather than "MOSSList.Forms".
          path = "DocumentLibrary";
          if((MOSSObjects & MOSSObjectsEnum.Files) == MOSSObjectsEnum.Files) {
            TreeNode NodeFiles = listNode.Nodes.Add("Files");
            NodeFiles.Tag = "Files";
            NodeFiles.ImageIndex = 0;
            NodeFiles.SelectedImageIndex = 0;
          }
        }
        // Items and Workflow Associations take MOSSList values rather than the prefix. A library
        // therefore tags them the same way as a list does.
        if((MOSSObjects & MOSSObjectsEnum.Items) == MOSSObjectsEnum.Items) {
          TreeNode NodeItems = listNode.Nodes.Add("Items");
          NodeItems.Tag = MOSSList.Items;
          NodeItems.ImageIndex = 0;
          NodeItems.SelectedImageIndex = 0;
        }
        if((MOSSObjects & MOSSObjectsEnum.Folders) == MOSSObjectsEnum.Folders) {
          TreeNode NodeFolders = listNode.Nodes.Add("Folders");
          // Folders is tagged with the list's root SPFolder object, not a marker string.
          NodeFolders.Tag = list.RootFolder;
          NodeFolders.ImageIndex = 0;
          NodeFolders.SelectedImageIndex = 0;
        }
        if((MOSSObjects & MOSSObjectsEnum.Forms) == MOSSObjectsEnum.Forms) {
          TreeNode NodeForms = listNode.Nodes.Add("Forms");
          NodeForms.Tag = path + ".Forms";
          NodeForms.ImageIndex = 33;
          NodeForms.SelectedImageIndex = 33;
        }
        if((MOSSObjects & MOSSObjectsEnum.EventHandlers) == MOSSObjectsEnum.EventHandlers) {
          TreeNode NodeEventHandler = listNode.Nodes.Add("Event Handlers");
          NodeEventHandler.Tag = path + ".EventHandlers";
          NodeEventHandler.ImageIndex = 0;
          NodeEventHandler.SelectedImageIndex = 0;
        }
        if((MOSSObjects & MOSSObjectsEnum.ContentTypes) == MOSSObjectsEnum.ContentTypes) {
          TreeNode NodeContentTypes = listNode.Nodes.Add("Content Types");
          NodeContentTypes.Tag = path + ".ContentTypes";
          NodeContentTypes.ImageIndex = 32;
          NodeContentTypes.SelectedImageIndex = 32;
        }
        if((MOSSObjects & MOSSObjectsEnum.Columns) == MOSSObjectsEnum.Columns) {
          TreeNode NodeColumns = listNode.Nodes.Add("Columns");
          NodeColumns.Tag = path + ".Fields";
          NodeColumns.ImageIndex = 31;
          NodeColumns.SelectedImageIndex = 31;
        }
        if((MOSSObjects & MOSSObjectsEnum.WorkflowAssociations) == MOSSObjectsEnum.WorkflowAssociations) {
          TreeNode NodeWorkflowAssociations = listNode.Nodes.Add("Workflow Associations");
          NodeWorkflowAssociations.Tag = MOSSList.WorkflowAssociations;
          NodeWorkflowAssociations.ImageIndex = 35;
          NodeWorkflowAssociations.SelectedImageIndex = 35;
        }
        if((MOSSObjects & MOSSObjectsEnum.Properties) == MOSSObjectsEnum.Properties) {
          TreeNode NodeProperties = listNode.Nodes.Add("Properties");
          // Properties is tagged with the prefix plus ".RootFolder", for example
          // "DocumentLibrary.RootFolder". It is a string, unlike the SPFolder stored on Folders.
          NodeProperties.Tag = path + ".RootFolder";
          NodeProperties.ImageIndex = 6;
          NodeProperties.SelectedImageIndex = 6;
        }
      }
    }

    /// <summary>
    /// Adds the webs in URL order. SortWebs has already disposed the webs it enumerated, so each
    /// one is fetched again from the collection by its ID and handed to the overload that takes an
    /// SPWeb.
    /// </summary>
    protected void AddWebs(TreeNode sitesNode, SPWebCollection webs, int level) {
      foreach(KeyValuePair<string, Guid> webPair in SortWebs(webs)) {
        try {
          SPWeb web = webs[webPair.Value];
          AddWebs(sitesNode, web, level);
        }
        catch(Exception ex) {
          MessageBox.Show(ex.ToString());
        }
      }
    }

    /// <summary>
    /// The web-service version builds one site node tagged with its URL. Under it go Lists and
    /// Libraries, filled from the GetLists XML, and then three marker nodes that are left empty.
    /// </summary>
    protected void AddWebsWS(TreeNode sitesNode, string webUrl, int level) {
      // The returned web XML is not read again in this method. Only the title and the list data
      // shape the nodes.
      XmlNode web = WSWrapper.GetWeb(webUrl, credentials);
      TreeNode siteNode = sitesNode.Nodes.Add(WSWrapper.GetTitle(webUrl, credentials));
      siteNode.Tag = webUrl;
      siteNode.ImageIndex = 1;
      siteNode.SelectedImageIndex = 1;
      TreeNode listsNode = siteNode.Nodes.Add("Lists");
      listsNode.Tag = "Lists";
      TreeNode librariesNode = siteNode.Nodes.Add("Libraries");
      // When _enableApplicationDoEvents is set, pending window messages are processed so the control can repaint during
      // long loads. The same applies at each later check of _enableApplicationDoEvents.
      if(_enableApplicationDoEvents) Application.DoEvents();
      XmlDocument listsNodeXML = new XmlDocument();
      XmlNode listsNodeWS = WSWrapper.GetLists(webUrl, credentials);
      if(listsNodeWS != null) {
        // The returned node is loaded into a new XmlDocument, so that a namespace manager can be
        // bound to its name table for the "rs" prefix used in the XPath.
        listsNodeXML.LoadXml(listsNodeWS.OuterXml);
        XmlNamespaceManager lnmgr = new XmlNamespaceManager(listsNodeXML.NameTable);
        lnmgr.AddNamespace("rs", "urn:schemas-microsoft-com:rowset");
        XmlNodeList listNodes = listsNodeXML.SelectNodes("/rs:listsNode/listsNode", lnmgr);
        // Each list element must carry Title, ItemCount, hiddenUri and BaseType attributes. A
        // missing one makes .Value throw, and nothing in this method catches it.
        foreach(XmlNode listNodeXML in listNodes) {
          string title = listNodeXML.Attributes.GetNamedItem("Title").Value;
          string itemCount = listNodeXML.Attributes.GetNamedItem("ItemCount").Value;
          string hiddenUri = listNodeXML.Attributes.GetNamedItem("hiddenUri").Value;
          string baseType = listNodeXML.Attributes.GetNamedItem("BaseType").Value;
          // BaseType arrives as the enum's numeric text, so it is compared with ToString("D") of
          // DocumentLibrary rather than with the member name. A match goes under Libraries, and
          // anything else goes under Lists.
          if(baseType != SPBaseType.DocumentLibrary.ToString("D")) {
            TreeNode listNode = listsNode.Nodes.Add(string.Format("{0} ({1} {2})", title, itemCount, hiddenUri.ToLower() == "true" ? "hidden " : string.Empty));
            // hiddenUri is compared in lower case, so "True" and "TRUE" also count as hidden.
            if(hiddenUri.ToLower() == "true") listNode.ForeColor = System.Drawing.Color.Gray;
            // Nodes built from web-service data carry only the list title as their Tag, because no
            // SPList object exists here.
            listNode.Tag = title;
            listNode.ImageIndex = 11;
            listNode.SelectedImageIndex = 11;
          }
          else {
            TreeNode listNode = librariesNode.Nodes.Add(string.Format("{0} ({1} {2})", title, itemCount, hiddenUri.ToLower() == "true" ? "hidden " : string.Empty));
            if(hiddenUri.ToLower() == "true") listNode.ForeColor = System.Drawing.Color.Gray;
            listNode.Tag = title;
            listNode.ImageIndex = 12;
            listNode.SelectedImageIndex = 12;
          }
          if(_enableApplicationDoEvents) Application.DoEvents();
        }
      }
      TreeNode workflowTemplatesNode = siteNode.Nodes.Add("Workflow Templates");
      workflowTemplatesNode.Tag = "WorkflowTemplates";
      workflowTemplatesNode.ImageIndex = 0;
      workflowTemplatesNode.SelectedImageIndex = 0;
      TreeNode contentTypesNode = siteNode.Nodes.Add("Content Types");
      contentTypesNode.Tag = "ContentTypes";
      contentTypesNode.ImageIndex = 0;
      contentTypesNode.SelectedImageIndex = 0;
      TreeNode columnsNode = siteNode.Nodes.Add("Columns");
      columnsNode.Tag = "Columns";
      columnsNode.ImageIndex = 0;
      columnsNode.SelectedImageIndex = 0;
      if(_enableApplicationDoEvents) Application.DoEvents();
    }

    /// <summary>
    /// Groups fields by SPField.Group, with keys ordered by the default string comparer. Each group
    /// maps a display key to the field's Id as a string, which BindColumns later parses back into a
    /// Guid.
    /// </summary>
    protected SortedList<string, FieldGroup> SortFieldGroups(SPFieldCollection fields) {
      SortedList<string, FieldGroup> sL = new SortedList<string, FieldGroup>();

      for(int i = 0; i < fields.Count; i++) {
        try {
          SPField field = fields[i];
          // The group entry is created the first time a group name is seen, so the lookups below
          // always find it.
          if(!sL.ContainsKey(field.Group)) {
            sL.Add(field.Group, new FieldGroup(field.Group));
          }

          try {
            // When the title is already taken in the group, the StaticName becomes the key. For
            // example, a second "Title" field in the same group is stored under its StaticName. If
            // that key is also taken, Add throws, the error is logged, and the field is left out.
            if(sL[field.Group].Fields.ContainsKey(field.Title))
              sL[field.Group].Fields.Add(field.StaticName, field.Id.ToString());
            else
              sL[field.Group].Fields.Add(field.Title, field.Id.ToString());
          }
          catch(Exception ex) {
            Debug.WriteLine(string.Format("Could not add content type {0}/{1}: {2}", field.Group, field.Title, ex.ToString()));
          }
        }
        catch(Exception) {
        }
      }
      return sL;
    }

    /// <summary>
    /// Groups web-service field definitions by their Group attribute. The display name is used both
    /// as the key and as the value, so no Id survives into the tree.
    /// </summary>
    protected SortedList<string, FieldGroup> SortFieldGroupsWS(XmlNodeList cols) {
      SortedList<string, FieldGroup> sL = new SortedList<string, FieldGroup>();

      foreach(XmlNode node in cols) {
        XmlNode attr = node.Attributes.GetNamedItem("DisplayName");
        string displayName = string.Empty;
        string title = string.Empty;
        // DisplayName is preferred, with Name as the fallback. When both are missing, the key is
        // the empty string.
        if(attr != null)
          displayName = attr.Value; 
        else {
          attr = node.Attributes.GetNamedItem("Name");
          if(attr != null)
            displayName = attr.Value;
        }
        attr = node.Attributes.GetNamedItem("Group");
        // A definition with no Group attribute falls into the empty-string group, which sorts
        // before every named group.
        if(attr != null)
          title = attr.Value;
        if(!sL.ContainsKey(title)) {
          sL.Add(title, new FieldGroup(title));
        }

        try {
          // A display name repeated within a group makes Add throw. It is logged, and only the
          // first definition is kept.
          sL[title].Fields.Add(displayName, displayName);
        }
        catch(Exception ex) {
          Debug.WriteLine(string.Format("Could not add content type {0}/{1}: {2}", title, displayName, ex.ToString()));
        }
      }
      return sL;
    }

    /// <summary>
    /// Groups content types by Group, keyed and valued by Name. BindContentTypes uses that name to
    /// look the content type up again.
    /// </summary>
    protected SortedList<string, ContentTypeGroup> SortContentTypeGroups(SPContentTypeCollection cts) {
      SortedList<string, ContentTypeGroup> sL = new SortedList<string, ContentTypeGroup>();

      foreach(SPContentType ct in cts) {
        if(!sL.ContainsKey(ct.Group)) {
          sL.Add(ct.Group, new ContentTypeGroup(ct.Group));
        }

        try {
          // A name repeated within a group is logged and skipped, so the first one enumerated
          // wins.
          sL[ct.Group].ContentTypes.Add(ct.Name, ct.Name);
        }
        catch(Exception ex) {
          Debug.WriteLine(string.Format("Could not add content type {0}/{1}: {2}", ct.Group, ct.Name, ex.ToString()));
        }
      }
      return sL;
    }

    /// <summary>
    /// Both attributes are read without a null check, so a definition missing Name or Group throws.
    /// The exception leaves this method and is caught by BindContentTypesWS, which then stops
    /// adding groups.
    /// </summary>
    protected SortedList<string, ContentTypeGroup> SortContentTypeGroupsWS(XmlNodeList cts) {
      SortedList<string, ContentTypeGroup> sL = new SortedList<string, ContentTypeGroup>();

      foreach(XmlNode node in cts) {
        string displayName = node.Attributes.GetNamedItem("Name").Value;
        string @group = node.Attributes.GetNamedItem("Group").Value;
        if(!sL.ContainsKey(@group)) {
          sL.Add(@group, new ContentTypeGroup(@group));
        }

        try {
          sL[@group].ContentTypes.Add(displayName, displayName);
        }
        catch(Exception ex) {
          Debug.WriteLine(string.Format("Could not add content type {0}/{1}: {2}", @group, displayName, ex.ToString()));
        }
      }
      return sL;
    }

    /// <summary>
    /// Maps each web's URL to its ID, so that callers get URL order and can reopen the webs by ID.
    /// </summary>
    protected SortedList<string, Guid> SortWebs(SPWebCollection webs) {
      SortedList<string, Guid> sL = new SortedList<string, Guid>();

      foreach(SPWeb web in webs) {
        try {
          // A second web with a URL already in the map is reported in a message box and is not
          // added.
          if(!sL.ContainsKey(web.Url)) {
            sL.Add(web.Url, web.ID);
          }
          else
            MessageBox.Show(string.Format("Title = {0}; Url = {1}; Id = {2}", web.Title, web.Url, web.ID));
        }
        catch(Exception ex) {
          MessageBox.Show(ex.ToString());
        }
        finally {
          // each web the enumeration opens is released here; AddWebs opens its own by the ID
          web.Dispose();
        }
      }
      return sL;
    }

    /// <summary>
    /// Adds one node per field group of the web's Fields and, under each group, one node per field,
    /// labelled as "Title (StaticName)" and tagged with the SPField.
    /// </summary>
    protected void BindColumns(SPWeb rootWeb, TreeNode columnsNode) {
      try {
        StringBuilder errors = new StringBuilder();
        foreach(KeyValuePair<string, FieldGroup> pair in SortFieldGroups(rootWeb.Fields)) {
          TreeNode fieldGroupsNode = columnsNode.Nodes.Add(pair.Value.GroupName);
          fieldGroupsNode.Tag = "FieldGroups";
          fieldGroupsNode.ImageIndex = 0;
          fieldGroupsNode.SelectedImageIndex = 0;
          foreach(KeyValuePair<string, string> field in pair.Value.Fields) {
            try {
              // The field is fetched again from the collection by the Guid string that
              // SortFieldGroups stored. A bad or missing Id throws here and is recorded in errors.
              SPField fld = rootWeb.Fields[new Guid(field.Value)];
              TreeNode fieldNode = fieldGroupsNode.Nodes.Add(string.Format("{0} ({1})", fld.Title, fld.StaticName));
              fieldNode.Tag = fld;
              fieldNode.ImageIndex = 8;
              fieldNode.SelectedImageIndex = 8;
              if(_enableApplicationDoEvents) Application.DoEvents();
            }
            catch(Exception ex) {
              // Per-field errors are gathered and shown together in a single message box once all
              // groups are done, rather than one box per field.
              errors.AppendFormat("Error adding field to the tree: {0}\n\n", ex.ToString());
            }
          }
          if(_enableApplicationDoEvents) Application.DoEvents();
        }
        if(errors.Length > 0) MessageBox.Show(errors.ToString());
      }
      catch(Exception exMain) {
        MessageBox.Show(this, string.Format("Error: {0}", exMain.ToString()));
      }
    }

    /// <summary>
    /// The web-service version of BindColumns: the same group and field layout, but both the label
    /// and the Tag of each field node are the display-name string.
    /// </summary>
    protected void BindColumnsWS(string webUrl, TreeNode columnsNode) {
      try {
        XmlDocument fldXml = new XmlDocument();
        XmlNode fldNodeWS = WSWrapper.GetCollumns(webUrl, credentials);
        if(fldNodeWS != null) {
          fldXml.LoadXml(fldNodeWS.OuterXml); // this is not so nice, but it's easier with XmlNode
          XmlNamespaceManager lnmgr = new XmlNamespaceManager(fldXml.NameTable);
          lnmgr.AddNamespace("rs", "urn:schemas-microsoft-com:rowset");
          // Selects the FieldDefinition children of the rowset root element. When nothing matches,
          // the loop adds no nodes and no error is raised.
          XmlNodeList fieldNodes = fldXml.SelectNodes("/rs:fieldNode/FieldDefinition", lnmgr);
          foreach(KeyValuePair<string, FieldGroup> fieldGroup in SortFieldGroupsWS(fieldNodes)) {
            TreeNode fieldGroupsNode = columnsNode.Nodes.Add(fieldGroup.Value.GroupName);
            fieldGroupsNode.Tag = "FieldGroups";
            fieldGroupsNode.ImageIndex = 0;
            fieldGroupsNode.SelectedImageIndex = 0;
            foreach(KeyValuePair<string, string> field in fieldGroup.Value.Fields) {
              TreeNode fieldNode = fieldGroupsNode.Nodes.Add(field.Value);
              fieldNode.Tag = field.Value;
              fieldNode.ImageIndex = 8;
              fieldNode.SelectedImageIndex = 8;
              if(_enableApplicationDoEvents) Application.DoEvents();
            }
            if(_enableApplicationDoEvents) Application.DoEvents();
          }
        }
      }
      catch(Exception ex) {
        MessageBox.Show(this, string.Format("Error: {0}", ex.ToString()));
      }
    }

    /// <summary>
    /// Lists AvailableContentTypes by group. Each content type gets a Columns child, an optional
    /// Event Handlers child and a Workflow Associations child.
    /// </summary>
    protected void BindContentTypes(SPWeb rootWeb, TreeNode contentTypesNode, bool addEventHandler) {
      try {
        foreach(KeyValuePair<string, ContentTypeGroup> pair in SortContentTypeGroups(rootWeb.AvailableContentTypes)) {
          TreeNode contentTypeGroupNode = contentTypesNode.Nodes.Add(pair.Value.GroupName);
          contentTypeGroupNode.Tag = "ContentTypeGroups";
          contentTypeGroupNode.ImageIndex = 0;
          contentTypeGroupNode.SelectedImageIndex = 0;
          foreach(KeyValuePair<string, string> field in pair.Value.ContentTypes) {
            try {
              TreeNode contentTypeNode = contentTypeGroupNode.Nodes.Add(field.Value);
              // The Tag is the SPContentType, looked up again by the name that
              // SortContentTypeGroups used as its key.
              contentTypeNode.Tag = rootWeb.AvailableContentTypes[field.Value];
              contentTypeNode.ImageIndex = 8;
              contentTypeNode.SelectedImageIndex = 8;
              TreeNode contentTypeRefsNode = contentTypeNode.Nodes.Add("Columns");
              contentTypeRefsNode.Tag = "ContentTypes";
              contentTypeRefsNode.ImageIndex = 0;
              contentTypeRefsNode.SelectedImageIndex = 0;
              if(addEventHandler) {
                TreeNode contentTypeEventsNode = contentTypeNode.Nodes.Add("Event Handlers");
                contentTypeEventsNode.Tag = "ContentTypeEventHandlers";
                contentTypeEventsNode.ImageIndex = 0;
                contentTypeEventsNode.SelectedImageIndex = 0;
              }
              // The node labelled Workflow Associations carries the marker
              // "ContentTypeProperties". Tag readers see that string, not the label.
              TreeNode contentTypePropsNode = contentTypeNode.Nodes.Add("Workflow Associations");
              contentTypePropsNode.Tag = "ContentTypeProperties";
              contentTypePropsNode.ImageIndex = 0;
              contentTypePropsNode.SelectedImageIndex = 0;
              if(_enableApplicationDoEvents) Application.DoEvents();
            }
            catch(Exception ex) {
              MessageBox.Show(ex.ToString());
            }
          }
          if(_enableApplicationDoEvents) Application.DoEvents();
        }
      }
      catch(Exception exMain) {
        MessageBox.Show(this, string.Format("Error: {0}", exMain.ToString()));
      }
    }

    /// <summary>
    /// The web-service version of BindContentTypes: each content type node is tagged with its name
    /// string and gets a Columns child and an optional Event Handlers child, but no Workflow
    /// Associations child.
    /// </summary>
    protected void BindContentTypesWS(string webUrl, TreeNode contentTypesNode, bool addEventHandler) {
      try {
        XmlDocument fldXml = new XmlDocument();
        XmlNode ctNodeWS = WSWrapper.GetContentTypes(webUrl, credentials);
        if(ctNodeWS != null) {
          fldXml.LoadXml(ctNodeWS.OuterXml); // this is not so nice, but it's easier with XmlNode
          XmlNamespaceManager lnmgr = new XmlNamespaceManager(fldXml.NameTable);
          lnmgr.AddNamespace("rs", "urn:schemas-microsoft-com:rowset");
          // Selects the ContentTypeDefinition children of the rowset root. These are passed to
          // SortContentTypeGroupsWS for grouping.
          XmlNodeList contentTypes = fldXml.SelectNodes("/rs:contentTypesNode/ContentTypeDefinition", lnmgr);
          foreach(KeyValuePair<string, ContentTypeGroup> ctGroup in SortContentTypeGroupsWS(contentTypes)) {
            TreeNode contentTypeGroupNode = contentTypesNode.Nodes.Add(ctGroup.Value.GroupName);
            contentTypeGroupNode.Tag = "ContentTypeGroups";
            contentTypeGroupNode.ImageIndex = 0;
            contentTypeGroupNode.SelectedImageIndex = 0;
            foreach(KeyValuePair<string, string> ct in ctGroup.Value.ContentTypes) {
              TreeNode contentTypeNode = contentTypeGroupNode.Nodes.Add(ct.Value);
              contentTypeNode.Tag = ct.Value;
              contentTypeNode.ImageIndex = 8;
              contentTypeNode.SelectedImageIndex = 8;
              TreeNode contentTypeRefsNode = contentTypeNode.Nodes.Add("Columns");
              contentTypeRefsNode.Tag = "ContentTypes";
              contentTypeRefsNode.ImageIndex = 0;
              contentTypeRefsNode.SelectedImageIndex = 0;
              if(addEventHandler) {
                TreeNode contentTypeEventsNode = contentTypeNode.Nodes.Add("Event Handlers");
                contentTypeEventsNode.Tag = "ContentTypeEventHandlers";
                contentTypeEventsNode.ImageIndex = 0;
                contentTypeEventsNode.SelectedImageIndex = 0;
              }
              if(_enableApplicationDoEvents) Application.DoEvents();
            }
            if(_enableApplicationDoEvents) Application.DoEvents();
          }
        }
      }
      catch(Exception ex) {
        MessageBox.Show(this, string.Format("Error: {0}", ex.ToString()));
      }
    }

    /// <summary>
    /// Opens the site and web again from the list's IDs, so the item is read from new SPSite and
    /// SPWeb objects instead of the passed list's own. Both are disposed when the using blocks end.
    /// </summary>
    protected SPListItem GetRefreshedListItem(SPList spSelectedList, int id, Guid uniqueId, out ExecutionData executionData) {
      SPListItem item = null;
      using(SPSite siteCollection = new SPSite(spSelectedList.ParentWeb.Site.ID))
      using(SPWeb rootWeb = siteCollection.OpenWeb(spSelectedList.ParentWeb.ID)) {
        SPList selectedList = rootWeb.Lists[spSelectedList.ID];
        // The timing brackets only the item fetch, not the opening of the site or web.
        executionData = new ExecutionData();
        executionData.StartTime = DateTime.Now;
        // Guid.Empty selects the lookup by integer id. Any other uniqueId is used instead, and the
        // id is then ignored.
        if(uniqueId == Guid.Empty)
          item = selectedList.GetItemById(id);
        else
          item = selectedList.GetItemByUniqueId(uniqueId);
        executionData.EndTime = DateTime.Now;
      }
      return item;
    }

    #endregion

  }
}
