// Stands in for SharePoint 2007: views (<View Id Title Url DefaultView/>) and forms (<Form Type Url/>) of a list.
using System;
using System.Collections;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.SharePoint
{
    public enum PAGETYPE
    {
        PAGE_INVALID = -1, PAGE_DEFAULTVIEW = 0, PAGE_NORMALVIEW = 1, PAGE_DIALOGVIEW = 2, PAGE_VIEW = 3, PAGE_DISPLAYFORM = 4, PAGE_DISPLAYFORMDIALOG = 5,
        PAGE_EDITFORM = 6, PAGE_EDITFORMDIALOG = 7, PAGE_NEWFORM = 8, PAGE_NEWFORMDIALOG = 9, PAGE_SOLUTIONFORM = 10, PAGE_MAXITEMS = 11
    }

    public partial class SPView
    {
        internal XElement Xml { get; }
        internal SPView(XElement view) { Xml = view; }
        internal static SPView Get(XElement view) => StandInFarm.Wrap(view, e => new SPView(e));

        /// <summary>
        /// The stub writes the title at once; in SharePoint a changed view title is saved only when
        /// the view's Update is called.
        /// </summary>
        public string Title { get => Xml.Attr("Title") ?? ""; set => Xml.SetAttributeValue("Title", value); }
        public string Url => Xml.Attr("Url");
    }

    public partial class SPViewCollection : SPBaseCollection
    {
        readonly XElement list;
        internal SPViewCollection(XElement list) { this.list = list; }
        internal override IEnumerable Objects() => list.Elements("View").Select(SPView.Get);
    }

    public partial class SPForm
    {
        internal XElement Xml { get; }
        internal SPForm(XElement form) { Xml = form; }
        internal static SPForm Get(XElement form) => StandInFarm.Wrap(form, e => new SPForm(e));

        public PAGETYPE Type => Enum.TryParse(Xml.Attr("Type"), out PAGETYPE t) ? t : PAGETYPE.PAGE_INVALID;
        public string Url => Xml.Attr("Url");
    }

    public partial class SPFormCollection : SPBaseCollection
    {
        readonly XElement list;
        internal SPFormCollection(XElement list) { this.list = list; }
        internal override IEnumerable Objects() => list.Elements("Form").Select(SPForm.Get);
    }
}
