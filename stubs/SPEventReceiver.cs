// Stands in for SharePoint 2007: event receiver definitions (<Receiver Id Name Type SequenceNumber Assembly Class Data/> of a web, list, content type or file).
using System;
using System.Collections;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.SharePoint
{
    public enum SPEventReceiverType
    {
        InvalidReceiver = -1, ItemAdding = 1, ItemUpdating = 2, ItemDeleting = 3, ItemCheckingIn = 4, ItemCheckingOut = 5, ItemUncheckingOut = 6,
        ItemAttachmentAdding = 7, ItemAttachmentDeleting = 8, ItemFileMoving = 9, FieldAdding = 101, FieldUpdating = 102, FieldDeleting = 103,
        SiteDeleting = 201, WebDeleting = 202, WebMoving = 203, ItemAdded = 10001, ItemUpdated = 10002, ItemDeleted = 10003, ItemCheckedIn = 10004,
        ItemCheckedOut = 10005, ItemUncheckedOut = 10006, ItemAttachmentAdded = 10007, ItemAttachmentDeleted = 10008, ItemFileMoved = 10009,
        ItemFileConverted = 10010, FieldAdded = 10101, FieldUpdated = 10102, FieldDeleted = 10103, SiteDeleted = 10201, WebDeleted = 10202,
        WebMoved = 10203, EmailReceived = 20000, ContextEvent = 32766
    }

    public partial class SPEventReceiverDefinition
    {
        internal XElement Xml { get; }
        XElement pendingIn;   // owner a new definition joins on Update()
        internal SPEventReceiverDefinition(XElement receiver, XElement pendingIn = null) { Xml = receiver; this.pendingIn = pendingIn; }
        internal static SPEventReceiverDefinition Get(XElement receiver) => StandInFarm.Wrap(receiver, e => new SPEventReceiverDefinition(e));

        public Guid Id => Xml.Id();
        public string Name { get => Xml.Attr("Name") ?? ""; set => Xml.SetAttributeValue("Name", value); }
        public SPEventReceiverType Type
        {
            get => Enum.TryParse(Xml.Attr("Type"), out SPEventReceiverType t) ? t : SPEventReceiverType.InvalidReceiver;
            set => Xml.SetAttributeValue("Type", value.ToString());
        }
        public int SequenceNumber { get => Xml.Int("SequenceNumber", 10000); set => Xml.SetAttributeValue("SequenceNumber", value); }
        public string Assembly { get => Xml.Attr("Assembly"); set => Xml.SetAttributeValue("Assembly", value); }
        public string Class { get => Xml.Attr("Class"); set => Xml.SetAttributeValue("Class", value); }
        public string Data { get => Xml.Attr("Data"); set => Xml.SetAttributeValue("Data", value); }

        /// <summary>
        /// Setters write into the receiver's XML at once. Update therefore only adds a definition
        /// made by Add to its owner, after checking its type, assembly and class. On a definition
        /// already in place it does nothing, whereas in SharePoint changed properties are saved
        /// only when Update is called.
        /// </summary>
        public void Update()
        {
            if (pendingIn == null) return;
            if (Xml.Attribute("Type") == null || string.IsNullOrEmpty(Assembly) || string.IsNullOrEmpty(Class))
                throw new SPException("An event receiver needs a type, an assembly and a class.");
            pendingIn.Add(Xml);
            pendingIn = null;
        }

        public void Delete() => Xml.Remove();
    }

    public partial class SPEventReceiverDefinitionCollection : SPBaseCollection
    {
        readonly XElement owner;
        internal SPEventReceiverDefinitionCollection(XElement owner) { this.owner = owner; }
        internal override IEnumerable Objects() => owner.Elements("Receiver").Select(SPEventReceiverDefinition.Get);
        public SPEventReceiverDefinition this[int index] => SPEventReceiverDefinition.Get(owner.Elements("Receiver").ElementAt(index));
        public SPEventReceiverDefinition this[Guid eventReceiverId] => SPEventReceiverDefinition.Get(owner.Elements("Receiver").FirstOrDefault(r => r.IsId(eventReceiverId))
            ?? throw new ArgumentException("Value does not fall within the expected range."));

        public SPEventReceiverDefinition Add()
        {
            var receiver = new SPEventReceiverDefinition(new XElement("Receiver", new XAttribute("Id", Guid.NewGuid().ToString("B"))), owner);
            receiver.Xml.AddAnnotation(receiver);
            return receiver;
        }
    }
}
