// Stands in for SharePoint 2007: feature definitions of the farm (<FeatureDefinition Id DisplayName Scope Hidden> with
// <ActivationDependency FeatureId/>) and features activated on a web application, site or web (<Feature Id/>).
using System;
using System.Collections;
using System.Linq;
using System.Xml.Linq;
using Microsoft.SharePoint.Administration;

namespace Microsoft.SharePoint
{
    public enum SPFeatureScope { Farm, WebApplication, Site, Web }

    public partial class SPFeatureDefinition
    {
        internal XElement Xml { get; }
        SPFeatureDefinition(XElement definition) { Xml = definition; }
        internal static SPFeatureDefinition Get(XElement definition) => StandInFarm.Wrap(definition, e => new SPFeatureDefinition(e));

        public Guid Id => Xml.Id();
        public string DisplayName => Xml.Attr("DisplayName");
        public SPFeatureScope Scope => (SPFeatureScope)Enum.Parse(typeof(SPFeatureScope), Xml.Attr("Scope"), true);
        public bool Hidden => Xml.Flag("Hidden");
        public SPFeatureDependencyCollection ActivationDependencies => new SPFeatureDependencyCollection(Xml);
    }

    public partial class SPFeatureDefinitionCollection : SPBaseCollection
    {
        readonly XElement farm;
        internal SPFeatureDefinitionCollection(XElement farm) { this.farm = farm; }
        internal override IEnumerable Objects() => farm.Elements("FeatureDefinition").Select(SPFeatureDefinition.Get);

        public SPFeatureDefinition this[Guid featureId] => SPFeatureDefinition.Get(farm.Elements("FeatureDefinition").FirstOrDefault(d => d.IsId(featureId)));
    }

    public partial class SPFeatureDependency
    {
        internal XElement Xml { get; }
        SPFeatureDependency(XElement dependency) { Xml = dependency; }
        internal static SPFeatureDependency Get(XElement dependency) => StandInFarm.Wrap(dependency, e => new SPFeatureDependency(e));

        public Guid FeatureId => Xml.Id("FeatureId");
    }

    public partial class SPFeatureDependencyCollection : SPBaseCollection
    {
        readonly XElement definition;
        internal SPFeatureDependencyCollection(XElement definition) { this.definition = definition; }
        internal override IEnumerable Objects() => definition.Elements("ActivationDependency").Select(SPFeatureDependency.Get);
    }

    public partial class SPFeature
    {
        internal XElement Xml { get; }
        readonly object parent;
        SPFeature(XElement feature, object parent) { Xml = feature; this.parent = parent; }
        internal static SPFeature Get(XElement feature, object parent) => StandInFarm.Wrap(feature, e => new SPFeature(e, parent));

        public Guid DefinitionId => Xml.Id();
        public SPFeatureDefinition Definition => SPFarm.Local.FeatureDefinitions[DefinitionId];
        public object Parent => parent;
    }

    public partial class SPFeatureCollection : SPBaseCollection
    {
        readonly XElement owner;
        readonly object parent;
        internal SPFeatureCollection(XElement owner, object parent) { this.owner = owner; this.parent = parent; }
        internal override IEnumerable Objects() => owner.Elements("Feature").Select(f => SPFeature.Get(f, parent));

        public SPFeature this[Guid featureId] => SPFeature.Get(owner.Elements("Feature").FirstOrDefault(f => f.IsId(featureId)), parent);

        // deactivates the feature; unless forced, not while another feature active here depends on it
        public void Remove(Guid featureId, bool force)
        {
            XElement feature = owner.Elements("Feature").FirstOrDefault(f => f.IsId(featureId))
                ?? throw new InvalidOperationException("Feature '" + featureId + "' is not activated at this scope.");
            SPFeature dependent = this.Cast<SPFeature>().FirstOrDefault(f => f.Definition != null
                && f.Definition.ActivationDependencies.Cast<SPFeatureDependency>().Any(d => d.FeatureId == featureId));
            if (!force && dependent != null)
                throw new InvalidOperationException("Feature '" + featureId + "' is required by the active feature '" + dependent.DefinitionId + "'.");
            // Only the Feature element is dropped, and no feature receiver runs, whereas
            // SharePoint calls FeatureDeactivating on the feature's receiver before deactivating
            // it.
            feature.Remove();
        }
    }

    public partial class SPWeb
    {
        public SPFeatureCollection Features => new SPFeatureCollection(Xml, this);
    }

    public partial class SPSite
    {
        public SPFeatureCollection Features => new SPFeatureCollection(Xml, this);
    }
}

namespace Microsoft.SharePoint.Administration
{
    public partial class SPWebApplication
    {
        public SPFeatureCollection Features => new SPFeatureCollection(Xml, this);
    }
}
