// Stands in for SharePoint 2007: workflow associations (<WorkflowAssociation/> of a list or content type) and
// workflows (<Workflow AssociationId InternalState/> of an item).
using System;
using System.Collections;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.SharePoint.Workflow
{
    [Flags]
    public enum SPWorkflowState { None = 0, Locked = 1, Running = 2, Completed = 4, Cancelled = 8, Expiring = 16, Expired = 32, Faulting = 64, Terminated = 128, Suspended = 256, Orphaned = 512, HasNewEvents = 1024, NotStarted = 2048, All = 4095 }

    public partial class SPWorkflowAssociation
    {
        internal XElement Xml { get; }
        internal SPWorkflowAssociation(XElement association) { Xml = association; }
        internal static SPWorkflowAssociation Get(XElement association) => StandInFarm.Wrap(association, e => new SPWorkflowAssociation(e));

        public Guid Id => Xml.Id();
        /// <summary>
        /// These setters write to the XML at once; SharePoint applies a changed association only
        /// when it is passed to UpdateWorkflowAssociation of its list or content type.
        /// </summary>
        public string Name { get => Xml.Attr("Name"); set => Xml.SetAttributeValue("Name", value); }
        public string TaskListTitle { get => Xml.Attr("TaskListTitle"); set => Xml.SetAttributeValue("TaskListTitle", value); }
        public string HistoryListTitle { get => Xml.Attr("HistoryListTitle"); set => Xml.SetAttributeValue("HistoryListTitle", value); }

        // workflows of this association not yet completed, on the items of the site collection
        public int RunningInstances => Xml.Ancestors("Site").Descendants("Workflow")
            .Count(w => w.Attr("AssociationId") != null && new Guid(w.Attr("AssociationId")) == Id && !SPWorkflow.Get(w).IsCompleted);
    }

    public partial class SPWorkflowAssociationCollection : SPBaseCollection
    {
        readonly XElement owner;
        internal SPWorkflowAssociationCollection(XElement owner) { this.owner = owner; }
        internal override IEnumerable Objects() => owner.Elements("WorkflowAssociation").Select(SPWorkflowAssociation.Get);
    }

    public partial class SPWorkflow
    {
        internal XElement Xml { get; }
        internal SPWorkflow(XElement workflow) { Xml = workflow; }
        internal static SPWorkflow Get(XElement workflow) => StandInFarm.Wrap(workflow, e => new SPWorkflow(e));

        public SPWorkflowState InternalState => Enum.TryParse(Xml.Attr("InternalState"), out SPWorkflowState s) ? s : SPWorkflowState.Running;
        public bool IsCompleted => (InternalState & (SPWorkflowState.Completed | SPWorkflowState.Cancelled | SPWorkflowState.Terminated)) != 0;
        public bool IsLocked => (InternalState & SPWorkflowState.Locked) != 0;
        public bool HasNewEvents => (InternalState & SPWorkflowState.HasNewEvents) != 0;
        internal Guid AssociationId => new Guid(Xml.Attr("AssociationId"));

        public SPWorkflowAssociation ParentAssociation => SPWorkflowAssociation.Get(Xml.Ancestors("Site").First().Descendants("WorkflowAssociation")
            .FirstOrDefault(a => a.IsId(AssociationId)));
    }

    public partial class SPWorkflowCollection : SPBaseCollection
    {
        readonly XElement item;
        internal SPWorkflowCollection(XElement item) { this.item = item; }
        internal override IEnumerable Objects() => item.Elements("Workflow").Select(SPWorkflow.Get);
    }
}
