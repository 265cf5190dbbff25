/*
 * Carries out the explorer's actions on SharePoint objects taken from the tree. It deletes list
 * items by sending CAML delete batches through ProcessBatchData. It reads, creates, reschedules,
 * deletes and runs timer job definitions, and adds or removes event receivers on lists, content
 * types and webs. It also fills user, group and alert nodes, disposes objects held in node tags,
 * and scans a principal's role assignments down a web hierarchy into a grid. The methods share the
 * OnStatusChanged and OnExportPreview events, the sd.Text label, siteObject, the
 * _enableApplicationDoEvents switch and RefreshTree. For jobs, GetJobSchedule must run first,
 * because its result (null on cancel) is what UpdateJobDefinition applies.
 */
namespace MOSSControls
{
    using System;
    using System.Xml;
    using System.Text;
    using System.Data;
    using System.Reflection;
    using System.Web;
    using System.Text.RegularExpressions;
    using System.Xml.Serialization;
    using System.DirectoryServices;
    using System.Windows.Forms;
    using System.Collections.Generic;
    using System.Security.Principal;
    using Microsoft.SharePoint;
    using Microsoft.SharePoint.Administration;

    public partial class SPSiteExplorer
    {
        /// <summary>
        /// Deletes every item of the list in rounds of at most 1000 IDs, each sent to the server as
        /// one batch, until a query returns no rows. The server's replies are collected and passed
        /// to OnExportPreview as a single XML document.
        /// </summary>
        protected void DeleteAllListItems(SPList spList)
        {
            // Each round's server reply is appended here inside a Batch element that carries the
            // round number, so all replies can be loaded as one document at the end.
            StringBuilder sbAll = new StringBuilder();
            // Declared before the try so the finally block can always pass it on; if the user
            // answers No or an exception is thrown before loading, an empty document is sent.
            XmlDocument xmlDoc = new XmlDocument();
            try
            {
                // On No nothing is deleted, but the finally block still raises both events and the
                // tree is still refreshed.
                if (MessageBox.Show("Delete all list items?", string.Empty, MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    // The empty Query applies no filter, and the Lists element limits the search
                    // to this one list. Each call therefore returns up to 1000 of the items that
                    // still exist, and deleting them makes the next call return the next set
                    // without any paging.
                    SPSiteDataQuery query = new SPSiteDataQuery();
                    query.Query = string.Empty;
                    // ID fills the delete method; FileRef is only read for document libraries,
                    // where the method also needs the file's URL.
                    query.ViewFields = "<FieldRef Name='ID' /><FieldRef Name='FileRef' />";
                    query.Lists = string.Format("<Lists><List ID='{0}' /></Lists>", spList.ID.ToString());
                    query.RowLimit = 1000;

                    // This web comes from spList.ParentWeb, the web the tree holds, so it is not
                    // disposed here.
                    SPWeb Web = spList.ParentWeb;
                    {
                        StringBuilder sb = new StringBuilder();
                        string command = null;
                        // command is a format string: {0} takes the item ID and, in the document
                        // library form only, {1} takes the file reference used for TargetUrl and
                        // owsfileref. For example, item 7 of an ordinary list becomes one Method
                        // with SetVar ID 7 and Cmd Delete.
                        if (spList.BaseTemplate == SPListTemplateType.DocumentLibrary)
                            command = "<Method ID='" + spList.ID + ",Delete,TargetList=" + spList.ID + ",TargetUrl=" + "{1}'" + "><SetList Scope='Request'>" + spList.ID + "</SetList><SetVar Name=\"ID\">{0}</SetVar><SetVar Name=\"Cmd\">Delete</SetVar><SetVar Name=\"owsfileref\">{1}</SetVar> </Method>";
                        else
                            command = "<Method ID='" + spList.ID + ",Delete,TargetList=" + spList.ID + "'" + "><SetList Scope='Request'>" + spList.ID + "</SetList><SetVar Name=\"ID\">{0}</SetVar><SetVar Name=\"Cmd\">Delete</SetVar></Method>";

                        // prevIds starts null so the first non-empty result never looks like a
                        // repeat.
                        string prevIds = null;
                        // batches numbers the rounds from 0 in the results. deleted counts the IDs
                        // sent across all rounds, not the items the server confirmed as removed.
                        int batches = 0;
                        int deleted = 0;
                        while (true)
                        {
                            // The same query is run again on every pass; the loop ends only when
                            // it returns no rows or returns the same IDs as the pass before.
                            DataTable dt = Web.GetSiteData(query);
                            if (dt.Rows.Count > 0)
                            {
                                // OnError='Continue' asks the server to go on with the remaining
                                // methods when one delete fails, so one bad item does not stop the
                                // rest of the batch.
                                sb.Append("<Batch OnError='Continue'>");
                                // This stops the loop when a pass returns the same rows as the
                                // last one. That means the last batch left those items in place,
                                // and looping again would never end. Example: 1000 items that
                                // cannot be deleted come back as the same 1000 IDs, so the loop
                                // stops.
                                string rowIds = string.Empty;
                                // The IDs are joined in row order with a trailing comma, e.g. rows
                                // 3, 4 and 5 give "3,4,5,".
                                foreach (DataRow row in dt.Rows)
                                    rowIds += row["ID"] + ",";
                                if (rowIds == prevIds)
                                    break;
                                prevIds = rowIds;

                                for (int i = 0; i < dt.Rows.Count; i++)
                                {
                                    if (spList.BaseTemplate == SPListTemplateType.DocumentLibrary)
                                    {
                                        // When the file reference contains "StreamUrl=", only the
                                        // text after it is kept, so a value ending in
                                        // "StreamUrl=/lib/a.doc" becomes "/lib/a.doc".
                                        string _s = dt.Rows[i]["FileRef"].ToString();
                                        if (_s.IndexOf("StreamUrl=") > -1)
                                            _s = _s.Substring(_s.IndexOf("StreamUrl=") + "StreamUrl=".Length);
                                        sb.Append(string.Format(command, dt.Rows[i]["ID"].ToString(), _s));
                                    }
                                    else
                                        sb.Append(string.Format(command, dt.Rows[i]["ID"].ToString()));
                                    // Counted when the method is built, before the batch is sent.
                                    deleted++;
                                }
                                sb.Append("</Batch>");
                                // Reports the running total of items prepared so far, before this
                                // round's batch is sent.
                                if (OnStatusChanged != null) this.OnStatusChanged(this, new StatusChangedEventArgs(sd.Text, string.Format("Preparing {0} list items to be deleted...", deleted)));
                                // The loop runs on the UI thread; DoEvents lets the form repaint
                                // and respond between rounds.
                                if (_enableApplicationDoEvents) Application.DoEvents();
                                // The {0} argument is a line break. ProcessBatchData sends the
                                // whole batch in one call, and its XML reply is written as text
                                // between the opening and closing Batch tags.
                                sbAll.AppendFormat(@"<Batch num='{1}'>{0}", Environment.NewLine, batches);
                                sbAll.AppendFormat(@"{1}</Batch>", Environment.NewLine, Web.ProcessBatchData(sb.ToString()));
                                sbAll.AppendFormat(@"{0}", Environment.NewLine);
                            }
                            else
                                break;
                            // A fresh builder keeps the next round's batch from repeating this
                            // round's methods. The round counter only advances after a non-empty
                            // round, because an empty result leaves the loop first.
                            sb = new StringBuilder();
                            batches++;
                        }
                        // A single Results root makes the collected replies one XML document.
                        // LoadXml throws if any reply is not well-formed, and the catch below
                        // handles that.
                        xmlDoc.LoadXml(string.Format(@"<Results>{0}</Results>", sbAll.ToString()));
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is shown in full. Rounds that were already sent have taken effect
                // on the server.
                MessageBox.Show(ex.ToString());
            }
            finally
            {
                // Runs on every path, including No and errors, so listeners always get the final
                // status and a document.
                if (OnStatusChanged != null) this.OnStatusChanged(this, new StatusChangedEventArgs(sd.Text, "Deleting list items..."));
                if (OnExportPreview != null) OnExportPreview(this, new ImportExportEventArgs(sd.Text, xmlDoc));
            }
            // Placed after the finally block; because the catch handles the exception, the tree is
            // reloaded whether or not anything was deleted.
            RefreshTree();
        }
        /// <summary>
        /// Deletes the given IDs in batches of at most 1000, without asking for confirmation. A
        /// null or empty array does nothing.
        /// </summary>
        protected void DeleteItemsBatch(SPList spList, int[] ids)
        {
            StringBuilder sbAll = new StringBuilder();
            XmlDocument xmlDoc = new XmlDocument();
            if (ids != null && ids.Length > 0)
            {
                SPWeb Web = spList.ParentWeb;
                {
                    // With 2500 IDs the rounds cover positions 0 to 999, 1000 to 1999 and 2000 to
                    // 2499.
                    int batchSize = 1000;
                    StringBuilder sb = new StringBuilder();
                    string command = null;
                    if (spList.BaseTemplate == SPListTemplateType.DocumentLibrary)
                        command = "<Method ID='" + spList.ID + ",Delete,TargetList=" + spList.ID + ",TargetUrl=" + "{1}'" + "><SetList Scope='Request'>" + spList.ID + "</SetList><SetVar Name=\"ID\">{0}</SetVar><SetVar Name=\"Cmd\">Delete</SetVar><SetVar Name=\"owsfileref\">{1}</SetVar> </Method>";
                    else
                        command = "<Method ID='" + spList.ID + ",Delete,TargetList=" + spList.ID + "'" + "><SetList Scope='Request'>" + spList.ID + "</SetList><SetVar Name=\"ID\">{0}</SetVar><SetVar Name=\"Cmd\">Delete</SetVar></Method>";

                    int deleted = 0;
                    while (deleted < ids.Length)
                    {
                        sb.Append("<Batch OnError='Continue'>");
                        // The end of this round is either 1000 past the current position or the
                        // end of the array. With 2500 IDs and 2000 done, 500 is not more than
                        // 1000, so the bound is 2500.
                        int upperBound = ids.Length - deleted > batchSize ? deleted + batchSize : ids.Length;
                        for (int i = deleted; i < upperBound; i++)
                        {
                            if (spList.BaseTemplate == SPListTemplateType.DocumentLibrary)
                            {
                                // For document libraries each ID is loaded by GetItemById to read
                                // its FileRef, one request per item. Nothing here catches an
                                // exception from this call, so one raised here leaves the method.
                                string _s = spList.GetItemById(ids[i])["FileRef"].ToString();
                                if (_s.IndexOf("StreamUrl=") > -1)
                                    _s = _s.Substring(_s.IndexOf("StreamUrl=") + "StreamUrl=".Length);
                                sb.Append(string.Format(command, ids[i].ToString(), _s));
                            }
                            else
                                sb.Append(string.Format(command, ids[i].ToString()));
                            deleted++;
                        }
                        sb.Append("</Batch>");
                        // Reports progress as the count of IDs built so far against the total,
                        // before this round is sent.
                        if (OnStatusChanged != null) this.OnStatusChanged(this, new StatusChangedEventArgs(sd.Text, string.Format("Deleting {0} of {1} list items...", deleted, ids.Length)));
                        if (_enableApplicationDoEvents) Application.DoEvents();
                        // Here num is the running count of IDs after this round (1000, 2000, 2500
                        // in the example above), not a round index as in DeleteAllListItems.
                        sbAll.AppendFormat(@"<Batch num='{1}'>{0}", Environment.NewLine, deleted);
                        sbAll.AppendFormat(@"{1}</Batch>", Environment.NewLine, Web.ProcessBatchData(sb.ToString()));
                        sbAll.AppendFormat(@"{0}", Environment.NewLine);
                        sb = new StringBuilder();
                    }
                    // Wraps all replies in one Results root; a reply that is not well-formed makes
                    // LoadXml throw.
                    xmlDoc.LoadXml(string.Format(@"<Results>{0}</Results>", sbAll.ToString()));
                }
            }
        }
        /// <summary>
        /// Walks the folder tree depth first and appends each folder's delete method after those of
        /// its subfolders, so in the batch every subfolder comes before the folder that holds it.
        /// Only {0}, the item ID, is filled into command. A folder with no list item behind it adds
        /// nothing itself, but its subfolders are still visited.
        /// </summary>
        protected void DeleteFoldersRecursiveAppendCommand(SPFolder spFolder, StringBuilder sbDelete, string command)
        {
            foreach (SPFolder objFolder in spFolder.SubFolders)
            {
                DeleteFoldersRecursiveAppendCommand(objFolder, sbDelete, command);
            }
            if (spFolder.Item != null)
            {
                sbDelete.Append(string.Format(command, spFolder.Item.ID.ToString()));
            }
        }
        /// <summary>
        /// Copies the job's schedule into an editable container and shows it in a dialog. Returns
        /// the container if the user pressed OK, and null otherwise. Weekly, monthly and yearly
        /// schedules only set the scheduler type.
        /// </summary>
        protected HelperContainerJobDefinition GetJobSchedule(SPJobDefinition spJob)
        {
            // If the schedule cannot be read or is null, the container keeps its defaults and the
            // dialog is still shown.
            HelperContainerJobDefinition helperJobDefinition = new HelperContainerJobDefinition();
            SPSchedule spSchedule = null;
            // Reading Schedule can throw; the error is shown and the method goes on with a null
            // schedule.
            try
            {
                spSchedule = spJob.Schedule;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
            if (spSchedule != null)
            {
                // LastRun and the job's type name are filled only when a schedule was read.
                helperJobDefinition.LastRun = spJob.LastRunTime.ToString();
                helperJobDefinition.AssemblyQualifiedName = spJob.GetType().AssemblyQualifiedName;
                if (spSchedule is Microsoft.SharePoint.SPMinuteSchedule)
                {
                    // Begin and End hold different units per type: seconds for a minute schedule,
                    // minutes for an hourly one. UpdateJobDefinition reads them back with the same
                    // meaning.
                    helperJobDefinition.Begin = (spSchedule as Microsoft.SharePoint.SPMinuteSchedule).BeginSecond;
                    helperJobDefinition.End = (spSchedule as Microsoft.SharePoint.SPMinuteSchedule).EndSecond;
                    helperJobDefinition.Interval = (spSchedule as Microsoft.SharePoint.SPMinuteSchedule).Interval;
                    helperJobDefinition.SchedulerType = HelperContainerJobDefinition.JobSchedulerTypeEnum.Minute;
                }
                else if (spSchedule is Microsoft.SharePoint.SPHourlySchedule)
                {
                    helperJobDefinition.Begin = (spSchedule as Microsoft.SharePoint.SPHourlySchedule).BeginMinute;
                    helperJobDefinition.End = (spSchedule as Microsoft.SharePoint.SPHourlySchedule).EndMinute;
                    // Only the minute branch reads Interval, so it is cleared here.
                    helperJobDefinition.Interval = 0;
                    helperJobDefinition.SchedulerType = HelperContainerJobDefinition.JobSchedulerTypeEnum.Hourly;
                }
                else if (spSchedule is Microsoft.SharePoint.SPDailySchedule)
                {
                    // A daily schedule uses the separate hour, minute and second fields rather
                    // than Begin and End.
                    helperJobDefinition.BeginHour = (spSchedule as Microsoft.SharePoint.SPDailySchedule).BeginHour;
                    helperJobDefinition.BeginMinute = (spSchedule as Microsoft.SharePoint.SPDailySchedule).BeginMinute;
                    helperJobDefinition.BeginSecond = (spSchedule as Microsoft.SharePoint.SPDailySchedule).BeginSecond;
                    helperJobDefinition.EndHour = (spSchedule as Microsoft.SharePoint.SPDailySchedule).EndHour;
                    helperJobDefinition.EndMinute = (spSchedule as Microsoft.SharePoint.SPDailySchedule).EndMinute;
                    helperJobDefinition.EndSecond = (spSchedule as Microsoft.SharePoint.SPDailySchedule).EndSecond;
                    helperJobDefinition.SchedulerType = HelperContainerJobDefinition.JobSchedulerTypeEnum.Daily;
                }
                else if (spSchedule is Microsoft.SharePoint.SPWeeklySchedule)
                    helperJobDefinition.SchedulerType = HelperContainerJobDefinition.JobSchedulerTypeEnum.Weekly;
                else if (spSchedule is Microsoft.SharePoint.SPMonthlySchedule)
                    helperJobDefinition.SchedulerType = HelperContainerJobDefinition.JobSchedulerTypeEnum.Monthly;
                else if (spSchedule is Microsoft.SharePoint.SPYearlySchedule)
                    helperJobDefinition.SchedulerType = HelperContainerJobDefinition.JobSchedulerTypeEnum.Yearly;
            }
            // The dialog edits the container given as SelectedObject, so the object returned below
            // carries the user's changes.
            DialogInputForm frm = new DialogInputForm();
            frm.SelectedObject = helperJobDefinition;
            frm.Text = frm.Text + @" [" + spJob.Title;

            // Cancel returns null, which UpdateJobDefinition treats as nothing to change.
            if (frm.ShowDialog(this) == DialogResult.OK)
            {
                return helperJobDefinition;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Builds a new schedule of the chosen type from the container's fields, assigns it to the
        /// job and saves the job. A null container leaves the job untouched.
        /// </summary>
        protected void UpdateJobDefinition(SPJobDefinition spJob, HelperContainerJobDefinition helperJobDefinition)
        {
            if (helperJobDefinition != null)
            {
                switch (helperJobDefinition.SchedulerType)
                {
                    case HelperContainerJobDefinition.JobSchedulerTypeEnum.Minute:
                        {
                            // The minute case copies Begin, End and Interval; the hourly case
                            // copies only Begin and End.
                            Microsoft.SharePoint.SPMinuteSchedule newSchedule = new Microsoft.SharePoint.SPMinuteSchedule();
                            newSchedule.BeginSecond = helperJobDefinition.Begin;
                            newSchedule.EndSecond = helperJobDefinition.End;
                            newSchedule.Interval = helperJobDefinition.Interval;
                            spJob.Schedule = newSchedule;
                            spJob.Update(true);
                            break;
                        }
                    case HelperContainerJobDefinition.JobSchedulerTypeEnum.Hourly:
                        {
                            Microsoft.SharePoint.SPHourlySchedule newSchedule = new Microsoft.SharePoint.SPHourlySchedule();
                            newSchedule.BeginMinute = helperJobDefinition.Begin;
                            newSchedule.EndMinute = helperJobDefinition.End;
                            spJob.Schedule = newSchedule;
                            spJob.Update(true);
                            break;
                        }
                    case HelperContainerJobDefinition.JobSchedulerTypeEnum.Daily:
                        {
                            Microsoft.SharePoint.SPDailySchedule newSchedule = new Microsoft.SharePoint.SPDailySchedule();
                            newSchedule.BeginHour = helperJobDefinition.BeginHour;
                            newSchedule.BeginMinute = helperJobDefinition.BeginMinute;
                            newSchedule.BeginSecond = helperJobDefinition.BeginSecond;
                            newSchedule.EndHour = helperJobDefinition.EndHour;
                            newSchedule.EndMinute = helperJobDefinition.EndMinute;
                            newSchedule.EndSecond = helperJobDefinition.EndSecond;
                            spJob.Schedule = newSchedule;
                            spJob.Update(true);
                            break;
                        }
                    // For weekly, monthly and yearly types only a message is shown, and the job
                    // keeps its current schedule.
                    case HelperContainerJobDefinition.JobSchedulerTypeEnum.Weekly:
                        System.Windows.Forms.MessageBox.Show("This scheduler type is not supported yet.");
                        break;
                    case HelperContainerJobDefinition.JobSchedulerTypeEnum.Monthly:
                        System.Windows.Forms.MessageBox.Show("This scheduler type is not supported yet.");
                        break;
                    case HelperContainerJobDefinition.JobSchedulerTypeEnum.Yearly:
                        System.Windows.Forms.MessageBox.Show("This scheduler type is not supported yet.");
                        break;
                }
            }
        }
        /// <summary>
        /// Creates a timer job on the current web application from the class, constructor, server
        /// and lock type picked in the dialog. It then gives the job a default minute schedule and
        /// lets the user edit it through GetJobSchedule and UpdateJobDefinition.
        /// </summary>
        protected void AddJobDefinition()
        {
            DialogJobDefinitionForm frm = new DialogJobDefinitionForm();
            bool save = false;
            // The dialog is given the farm's servers to pick from.
            frm.Servers = siteObject.WebApplication.Farm.Servers;
            bool alreadyExists = false;
            if (frm.ShowDialog(this) == DialogResult.OK)
            {
                foreach (SPJobDefinition jobItem in siteObject.WebApplication.JobDefinitions)
                {
                    // Names are matched exactly against the web application's job definitions; on
                    // the first match a message is shown and no job is created.
                    if (jobItem.Name == frm.JobTitle)
                    {
                        alreadyExists = true;
                        MessageBox.Show("Job Name already exists");
                        break;
                    }
                }
                if (!alreadyExists)
                {
                    object jobDef = null;
                    try
                    {

                        // Each constructor parameter is filled by its type. Every string parameter
                        // gets the job title, SPWebApplication gets the current one, SPServer the
                        // chosen server and SPJobLockType the chosen lock type. Any other type
                        // throws, the catch shows the message and jobDef stays null.
                        ParameterInfo[] parameters = frm.CI.CI.GetParameters();
                        object[] getParams = new object[parameters.Length];
                        for (int i = 0; i < parameters.Length; i++)
                        {
                            if (parameters[i].ParameterType == typeof(System.String))
                            {
                                getParams[i] = frm.JobTitle;
                            }
                            else if (parameters[i].ParameterType == typeof(Microsoft.SharePoint.Administration.SPWebApplication))
                            {
                                getParams[i] = siteObject.WebApplication;
                            }
                            else if (parameters[i].ParameterType == typeof(Microsoft.SharePoint.Administration.SPServer))
                            {
                                getParams[i] = frm.Server;
                            }
                            else if (parameters[i].ParameterType == typeof(Microsoft.SharePoint.Administration.SPJobLockType))
                            {
                                getParams[i] = frm.LockType;
                            }
                            else
                            {
                                throw new Exception(string.Format("Parameter {0} [{1}] not handled!",
                                                        parameters[i].Name, parameters[i].ParameterType.ToString()));
                            };
                        };

                        // CreateInstance looks up the named type in the chosen class's assembly
                        // and calls the constructor that fits getParams.
                        jobDef = frm.SelectedClassType.Assembly.CreateInstance(
                            frm.SelectedClassName,        // name
                            false,                    // ignore case
                            BindingFlags.CreateInstance,
                            null,                     // binder
                            getParams,
                            null,                     // culture info
                            null);                    // attributes
                    }
                    catch (Exception ex)
                    {
                        // Only the message is shown; with jobDef still null, nothing below runs.
                        MessageBox.Show(ex.Message);
                    }
                    if (jobDef != null)
                    {
                        //Initial setup for MinuteSchedule
                        Microsoft.SharePoint.SPMinuteSchedule minSched = new Microsoft.SharePoint.SPMinuteSchedule();
                        // Default schedule: interval 1 between seconds 0 and 59. GetJobSchedule
                        // then shows it as a Minute schedule for editing.
                        minSched.BeginSecond = 0;
                        minSched.EndSecond = 59;
                        minSched.Interval = 1;
                        (jobDef as Microsoft.SharePoint.Administration.SPJobDefinition).Schedule = minSched;
                        // If the schedule dialog is cancelled, GetJobSchedule returns null and
                        // UpdateJobDefinition changes nothing, but save is still set and the tree
                        // is refreshed.
                        UpdateJobDefinition((jobDef as Microsoft.SharePoint.Administration.SPJobDefinition), GetJobSchedule((jobDef as Microsoft.SharePoint.Administration.SPJobDefinition)));
                        save = true;
                    }
                }
                frm.Close();
                if (save) RefreshTree();
            }
        }
        protected void DeleteJobDefinition(SPJobDefinition spJob)
        {
            // Yes deletes the job at once; any other answer does nothing.
            DialogResult dr = MessageBox.Show("Are you sure you want to continue deleting this Job?\nTips: press CANCEL to go back and try to pause the Job if it is running!",
                                        "Warning!", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (dr == DialogResult.Yes)
            {
                spJob.Delete();
                MessageBox.Show("The Job has been deleted!", "Warning!", MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation);
                RefreshTree();
            }
        }
        protected void RunJobDefinition(SPJobDefinition spJob)
        {
            // The job runs only after the user answers Yes.
            DialogResult dr = MessageBox.Show("Are you sure you want to run this job?", "Warning!", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (dr == DialogResult.Yes)
            {
                // The job runs for the content database that siteObject currently refers to, not one
                // chosen by the user.
                spJob.Execute(siteObject.ContentDatabase.Id);
            }
        }
        /// <summary>
        /// Adds an event receiver to a list, a content type or a web. For any other target nothing
        /// is written and the "NOT Added" message is shown.
        /// </summary>
        protected void AddEventHandler(object target)
        {
            DialogEventHandlerForm frm = new DialogEventHandlerForm();
            if (frm.ShowDialog(this) == DialogResult.OK)
            {
                bool hasWriten = false;
                if (target is SPList)
                {
                    SPList sList = (SPList)target;
                    SPEventReceiverDefinition eventReceiver = sList.EventReceivers.Add();
                    // Enum.Parse throws if the dialog's event type text is not a member name; no
                    // catch in this method handles that.
                    eventReceiver.Type =
                        (SPEventReceiverType)Enum.Parse(typeof(SPEventReceiverType), frm.EventType);
                    // The receiver stores the assembly's full name and the class name.
                    eventReceiver.Assembly = frm.SelectedClassType.Assembly.FullName;
                    eventReceiver.Class = frm.SelectedClassName;
                    int sequence = 10000;
                    int.TryParse(frm.Sequence, out sequence);
                    eventReceiver.SequenceNumber = sequence;
                    // The receiver is saved first, then the list that owns it.
                    eventReceiver.Update();
                    sList.Update();
                    hasWriten = true;
                }
                else if (target is SPContentType)
                {
                    SPContentType sContentType = (SPContentType)target;
                    // The content type is fetched again from its parent list's or web's collection
                    // before the receiver is added and saved.
                    sContentType = (sContentType.ParentList != null ? sContentType.ParentList.ContentTypes : sContentType.ParentWeb.ContentTypes)[sContentType.Id];
                    SPEventReceiverDefinition eventReceiver = sContentType.EventReceivers.Add();
                    eventReceiver.Type =
                        (SPEventReceiverType)Enum.Parse(typeof(SPEventReceiverType), frm.EventType);
                    eventReceiver.Assembly = frm.SelectedClassType.Assembly.FullName;
                    eventReceiver.Class = frm.SelectedClassName;
                    int sequence = 10000;
                    int.TryParse(frm.Sequence, out sequence);
                    eventReceiver.SequenceNumber = sequence;
                    eventReceiver.Update();
                    // Yes saves the content type and pushes the change down to the content types
                    // that inherit from it, as the prompt says; No saves only this content type.
                    if (MessageBox.Show("Push Content Type down to all inherited content types and list content types?", string.Empty, MessageBoxButtons.YesNo) == DialogResult.Yes)
                        sContentType.Update(true, false);
                    else
                        sContentType.Update();
                    hasWriten = true;
                }
                else if (target is SPWeb)
                {
                    SPWeb sWeb = (SPWeb)target;
                    SPEventReceiverDefinition eventReceiver = sWeb.EventReceivers.Add();
                    eventReceiver.Type =
                        (SPEventReceiverType)Enum.Parse(typeof(SPEventReceiverType), frm.EventType);
                    eventReceiver.Assembly = frm.SelectedClassType.Assembly.FullName; ;
                    eventReceiver.Class = frm.SelectedClassName;
                    int sequence = 10000;
                    int.TryParse(frm.Sequence, out sequence);
                    eventReceiver.SequenceNumber = sequence;
                    eventReceiver.Update();
                    // Saved the same way as the list case: receiver first, then the web.
                    sWeb.Update();
                    hasWriten = true;
                }

                // hasWriten is set only in the three supported branches.
                if (hasWriten)
                    MessageBox.Show("Event Handler Added!", "MOSS Explorer", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                else
                    MessageBox.Show("Event Handler NOT Added!", "MOSS Explorer", MessageBoxButtons.OK, MessageBoxIcon.Hand);

                frm.Close();
                RefreshTree();
            }
        }
        /// <summary>
        /// Returns true only when the user confirmed and Delete returned without throwing.
        /// </summary>
        protected bool RemoveEventHandler(SPEventReceiverDefinition eventHandler)
        {
            bool noWriten = false;
            if (MessageBox.Show("Are you sure you want to delete this event handler?", "MOSS Explorer", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                eventHandler.Delete();
                noWriten = true;
                MessageBox.Show("Event Handler Deleted!", "MOSS Explorer", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            return noWriten;
        }
        /// <summary>
        /// Disposes every IDisposable object stored in node tags below parentNode, or below all
        /// top-level nodes of sb when parentNode is null. Children are handled before their own
        /// node's tag, and each tag is cleared so a later pass will not dispose the same object
        /// again. The first exception stops the walk and is shown.
        /// </summary>
        protected void DisposeObjects(TreeNode parentNode)
        {
            try
            {
                if (parentNode != null)
                {
                    foreach (TreeNode childNode in parentNode.Nodes)
                    {
                        if (childNode.Nodes.Count > 0)
                            DisposeObjects(childNode);

                        if (childNode.Tag != null && childNode.Tag is IDisposable)
                        {
                            ((IDisposable)childNode.Tag).Dispose();
                            // Clearing the tag also drops the node's reference to the disposed
                            // object.
                            childNode.Tag = null;
                        }

                        if (_enableApplicationDoEvents)
                            Application.DoEvents();
                    }
                }
                else
                {
                    // Same steps as above, applied to the top-level nodes.
                    foreach (TreeNode childNode in sb.Nodes)
                    {
                        if (childNode.Nodes.Count > 0)
                            DisposeObjects(childNode);

                        if (childNode.Tag != null && childNode.Tag is IDisposable)
                        {
                            ((IDisposable)childNode.Tag).Dispose();
                            childNode.Tag = null;
                        }

                        if (_enableApplicationDoEvents)
                            Application.DoEvents();
                    };
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format("Error trying to DISPOSE objects: {0}", ex.ToString()), "MOSS Explorer");
            }
        }
        /// <summary>
        /// Returns the items of the folder's list that lie in that folder, or null if the list
        /// lookup or query throws.
        /// </summary>
        protected SPListItemCollection GetFolderItems(SPFolder spFolder)
        {
            SPListItemCollection eventReceivers = null;
            try
            {
                // The list is found by the folder's ParentListId within the folder's own web.
                SPList itemList = spFolder.ParentWeb.Lists[spFolder.ParentListId];
                SPQuery folderQry = new SPQuery();
                // Setting Folder limits the query to items inside this folder.
                folderQry.Folder = spFolder;
                eventReceivers = itemList.GetItems(folderQry);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
            return eventReceivers;
        }
        /// <summary>
        /// Adds one node per user, sorted by a label of name, login and ID. Each node gets a
        /// "Loading..." child tagged "dummy", so it shows an expand button before its real children
        /// exist.
        /// </summary>
        protected void BindUsers(SPUserCollection usersCollection, TreeNode usersNode)
        {
            List<string> usersList = new List<string>();
            Dictionary<string, int> usersDictionary = new Dictionary<string, int>();
            foreach (SPUser spUser in usersCollection)
            {
                // The ID in the label keeps labels unique, so Dictionary.Add never meets a
                // duplicate key.
                string aux = string.Format(@"{0} [{1}] ID={2}", spUser.Name, spUser.LoginName, spUser.ID);
                usersList.Add(aux);
                usersDictionary.Add(aux, spUser.ID);
            }
            // Sorting the labels means sorting by display name first, then login.
            usersList.Sort();
            foreach (string item in usersList)
            {
                TreeNode usrNode = usersNode.Nodes.Add(item);
                // The dictionary maps each sorted label back to its ID so the node can hold the
                // user object fetched by ID.
                usrNode.Tag = usersCollection.GetByID(usersDictionary[item]);
                usrNode.ImageIndex = 25;
                usrNode.SelectedImageIndex = 25;

                TreeNode dmyNode = usrNode.Nodes.Add("Loading...");
                dmyNode.Tag = "dummy";
            }
        }
        protected void BindUserAlerts(SPAlertCollection alerts, TreeNode alertsNode)
        {
            // Alerts are added in the collection's order, not sorted.
            foreach (SPAlert alert in alerts)
            {
                // The label shows title, alert type, event type, frequency and status.
                TreeNode usrNode = alertsNode.Nodes.Add(string.Format(@"{0} [{1}, {2}, {3}] - {4}", alert.Title,
                                alert.AlertType, alert.EventType, alert.AlertFrequency, alert.Status));
                usrNode.Tag = alert;
                usrNode.ImageIndex = 8;
                usrNode.SelectedImageIndex = 8;
            }
        }
        /// <summary>
        /// Same pattern as BindUsers, but sorted by "Name ID=n (count Users)" and with no dummy
        /// child.
        /// </summary>
        protected void BindGroups(SPGroupCollection groupsCollection, TreeNode groupsNode)
        {
            List<string> groupsList = new List<string>();
            Dictionary<string, int> groupsDictionary = new Dictionary<string, int>();
            foreach (SPGroup spGroup in groupsCollection)
            {
                // Reading Users.Count goes through each group's user collection.
                string aux = string.Format(@"{0} ID={1} ({2} Users)", spGroup.Name, spGroup.ID, spGroup.Users.Count);
                groupsList.Add(aux);
                groupsDictionary.Add(aux, spGroup.ID);
            }
            groupsList.Sort();
            foreach (string item in groupsList)
            {
                TreeNode grpNode = groupsNode.Nodes.Add(item);
                grpNode.Tag = groupsCollection.GetByID(groupsDictionary[item]);
                grpNode.ImageIndex = 26;
                grpNode.SelectedImageIndex = 26;
            }
        }
        /// <summary>
        /// Builds an empty table with the columns that PrincipalScanInternal fills; Sec Group ID is
        /// the only integer column.
        /// </summary>
        private DataTable GetDataTableScanStructure()
        {
            DataTable dtResults = new DataTable();
            dtResults.Columns.Add("Site Relative URL", typeof(string));
            dtResults.Columns.Add("Site Absolute URL", typeof(string));
            dtResults.Columns.Add("Site Display Name", typeof(string));
            dtResults.Columns.Add("Principal Display Name", typeof(string));
            dtResults.Columns.Add("Sec Group ID", typeof(int));
            dtResults.Columns.Add("Scan Status", typeof(string));
            dtResults.Columns.Add("Tested Value", typeof(string));
            dtResults.Columns.Add("Other Values", typeof(string));

            return dtResults;

        }
        /// <summary>
        /// The scan runs only when the user closes the dialog with OK, using the options as left
        /// in the dialog.
        /// </summary>
        private void PrincipalScan(SPPrincipal principal)
        {
            DialogInputForm frm = new DialogInputForm();
            // The container is created with all four options false; the dialog edits it in place.
            frm.SelectedObject = new HelperContainerPrincipalScan(false, false, false, false);
            if (frm.ShowDialog(this) != DialogResult.OK)
                return;
            HelperContainerPrincipalScan helperContainerPrincipalScan = (HelperContainerPrincipalScan)frm.SelectedObject;
            // The wait cursor is set before the scan; this method contains no code that sets it
            // back.
            this.Cursor = Cursors.WaitCursor;
            if (this.OnStatusChanged != null)
                this.OnStatusChanged(this, new StatusChangedEventArgs(this.sd.Text, "Scanning..."));

            SPWeb Web = principal.ParentWeb;
            {
                DataTable dt = GetDataTableScanStructure();
                PrincipalScanInternal(Web, principal, dt, helperContainerPrincipalScan);
                // AcceptChanges marks the rows unchanged; CurrentRows in the view below still
                // includes them.
                dt.AcceptChanges();
                if (dt.Rows.Count > 0)
                {
                    GridForm frm2 = new GridForm();
                    // The grid shows the rows sorted by Site Relative URL.
                    frm2.DataSource = new DataView(dt, string.Empty, "Site Relative URL", DataViewRowState.CurrentRows);
                    // Sec Group ID stays in the data but is hidden in the grid.
                    frm2.Grid.Columns["Sec Group ID"].Visible = false;
                    frm2.Show(this);
                }
                else
                    MessageBox.Show(string.Format(@"Group {0} NOT FOUND!", principal.Name));
            }
        }
        /// <summary>
        /// Adds a row for each role assignment the principal holds on the web, directly or, for a
        /// user, through one of its groups; then scans the sub-webs when the options allow it.
        /// </summary>
        private void PrincipalScanInternal(SPWeb web, SPPrincipal principal, DataTable dt, HelperContainerPrincipalScan scanOptions)
        {
            // The principal is tested first, then, for a user, each group it belongs to. For
            // example, a user in groups A and B on a web where only A holds a role gets one row,
            // "Member of A".
            List<SPPrincipal> testedPrincipals = new List<SPPrincipal>();
            testedPrincipals.Add(principal);
            if (principal is SPUser)
            {
                foreach (SPGroup group in ((SPUser)principal).Groups)
                    testedPrincipals.Add(group);
            }
            foreach (SPPrincipal testedPrincipal in testedPrincipals)
            {
                SPRoleAssignment roleAssignment = null;
                try
                {
                    // Any exception from this lookup skips only this principal on this web.
                    roleAssignment = web.RoleAssignments.GetAssignmentByPrincipal(testedPrincipal);
                }
                catch (Exception)
                {
                    // no role assignment for this principal on this web
                    continue;
                }
                StringBuilder roles = new StringBuilder();
                StringBuilder rights = new StringBuilder();
                foreach (SPRoleDefinition roleDefinition in roleAssignment.RoleDefinitionBindings)
                {
                    // Role names and their base permissions are joined with ", " in binding order.
                    roles.AppendFormat("{0}{1}", roles.Length > 0 ? ", " : string.Empty, roleDefinition.Name);
                    rights.AppendFormat("{0}{1}", rights.Length > 0 ? ", " : string.Empty, roleDefinition.BasePermissions.ToString());
                }
                DataRow row = dt.NewRow();
                row["Site Relative URL"] = web.ServerRelativeUrl;
                row["Site Absolute URL"] = web.Url;
                row["Site Display Name"] = web.Title;
                row["Principal Display Name"] = principal.Name;
                row["Sec Group ID"] = testedPrincipal.ID;
                // Compared by reference: only the principal passed in counts as "Assigned"; rows
                // found through groups name the group.
                row["Scan Status"] = testedPrincipal == principal ? "Assigned" : string.Format("Member of {0}", testedPrincipal.Name);
                row["Tested Value"] = roles.ToString();
                row["Other Values"] = rights.ToString();
                dt.Rows.Add(row);
            }
            // Lets the UI repaint once per web scanned.
            if (_enableApplicationDoEvents)
                Application.DoEvents();
            // With AllowSubsiteScan the scan goes down through every level of sub-webs, adding
            // rows to the same table.
            if (scanOptions.AllowSubsiteScan)
            {
                foreach (SPWeb subWeb in web.Webs)
                    PrincipalScanInternal(subWeb, principal, dt, scanOptions);
            }
        }
    }
}
