/*
 * Marker attributes that tag classes as licensable product items with an optional license code;
 * DbProviderAttribute adds database provider metadata and passes its factory name on as that code.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Packaging
{
    public class FeatureAttribute : ProductItemAttribute
    {
        public FeatureAttribute()
        {
        }

        public FeatureAttribute(string code) : base(code)
        {
        }
    }

    /// <summary>
    /// An attribute to mark a class as a command
    /// </summary>
    public class CommandAttribute : ProductItemAttribute
    {
        /// <summary>
        /// Has no code parameter; LicenseCode can be set as a named argument, e.g.
        /// [Command(LicenseCode = "X")].
        /// </summary>
        public CommandAttribute()
        {
            
        }
    }

    /// <summary>
    /// An attribute to mark a class as a module
    /// </summary>
    public class ModuleAttribute : ProductItemAttribute
    {
        public ModuleAttribute()
        {

        }
    }

    public class ServerUrlTemplateClassAttribute : ProductItemAttribute
    {
        public ServerUrlTemplateClassAttribute()
        {

        }
    }

    /// <summary>
    /// Derived attribute classes take this usage too, so all of them apply only to classes, once
    /// each, and are not inherited by subclasses of the tagged class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class ProductItemAttribute : Attribute
    {
        public ProductItemAttribute()
        {
        }

        public ProductItemAttribute(string code)
        {
            LicenseCode = code;
        }

        public string LicenseCode { get; set; }
    }

    public class DbProviderAttribute : FeatureAttribute
    {
        public string DisplayName { get; set; }
        public bool IsRemotable { get; set; } = true;
        public bool ForInernalUseOnly { get; set; } = false;
        public bool IsActive { get; set; } = true;
        public bool IsSupportedInLinux { get; set; } = true;
        public DataProviderType ProviderType { get; set; }
        /// <summary>
        /// Unless set otherwise, providers are remotable, active, supported on Linux and located as
        /// plugins.
        /// </summary>
        public DbProviderFactoryLocationType FactoryLocationType { get; set; } = DbProviderFactoryLocationType.Plugin;
        public bool IsLegacy { get; set; }
        public string FactoryClassName { get; set; }

        /// <summary>
        /// FactoryName becomes LicenseCode; the DisplayName parameter shadows the property, hence
        /// this.DisplayName.
        /// </summary>
        public DbProviderAttribute(string FactoryName, DataProviderType DataProviderType, string DisplayName) :
            base(FactoryName)
        {
            ProviderType = DataProviderType;
            this.DisplayName = DisplayName;
        }
    }
}
