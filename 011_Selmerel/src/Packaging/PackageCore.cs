/*
 * Defines the package hierarchy that decides whether connectors, features, commands and modules
 * are licensed. Each package fills its LicensedItems in its constructor, through AddModule or by
 * adding codes directly. Base constructors run first, so a derived package holds everything its
 * ancestors added plus its own items. PackageBase routes an object, a type or a bare code to the
 * matching LicensedItems check, and some packages override those checks. A subclass that overrides
 * only PackageName keeps its parent's prefix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Selmerel.Core;
using Selmerel.Licensing;

namespace Selmerel.Packaging
{
    #region Base Classes

    /// <summary>
    /// Shared licensing logic: derived constructors fill the two collections below, and the
    /// IsItemLicensed and IsAddonLicensed overloads query them. The package is itself an
    /// ILicensedItem, and its code is its PackageName.
    /// </summary>
    internal abstract class PackageBase : IPackage, ILicensedItem
    {
        #region Protected Constructor and Fields

        /// <summary>
        /// Package base constructor does NOT add base connectors
        /// </summary>
        protected PackageBase()
        {

        }

        #endregion

        #region Abstract Properties

        public abstract string PackageName { get; }
        public abstract string PackageNameDisplay { get; }
        public abstract string PackagePrefix { get; }

        #endregion
        /// <summary>
        /// Holds module names recorded by AddModule, apart from LicensedItems, so IsAddonLicensed
        /// matches on module names rather than license codes. Codes added directly to LicensedItems
        /// never appear here.
        /// </summary>
        private List<string> InstalledModules { get; } = new List<string>();

        public LicensedItems LicensedItems { get; } = new LicensedItems();

        public void AddModule(IPackageFeatureGroup module)
        {
            LicensedItems.MergeModule(module.LicensedItems);
            InstalledModules.Add(module.ModuleName);
        }

        /// <summary>
        /// List.Contains compares with the default string equality, so the match is exact and
        /// case-sensitive.
        /// </summary>
        public virtual bool IsAddonLicensed(string addonName)
        {
            return InstalledModules.Contains(addonName);
        }

        /// <summary>
        /// Checks that the licensed object's connectors, features, commands and/or modules are licensed
        /// based on the supplied object. ILicensedObjects have their connectors evaluated.
        /// </summary>
        public virtual bool IsItemLicensed(object obj)
        {
            // The object is classified by the first interface it implements, in this order:
            // ILicensedObject, ILicensedFeature, ILicensedCommand, ILicensedModule, ILicensedItem.
            // For example, an object that is both an ILicensedObject and an ILicensedFeature is
            // judged only by its connectors.
            var licensedObj = obj as ILicensedObject;
            if (licensedObj != null)
            {
                // Check whether the connectors are licensed (ILicensedObject has source and dest connectors in one place)
                if (!LicensedItems.AreConnectorsLicensed(licensedObj.SourceConnectors))
                {
                    return false;
                }
                if (!LicensedItems.AreConnectorsLicensed(licensedObj.DestinationConnectors))
                {
                    return false;
                }
            }
            else
            {
                var feature = obj as ILicensedFeature;
                if (feature != null)
                {
                    if (!LicensedItems.AreFeaturesLicensed(new List<string> { feature.LicenseCode }))
                    {
                        return false;
                    }

                }
                else
                {
                    var command = obj as ILicensedCommand;
                    if (command != null)
                    {
                        if (!LicensedItems.AreCommandsLicensed(new List<string> { command.LicenseCode }))
                        {
                            return false;
                        }
                    }
                    else
                    {
                        var module = obj as ILicensedModule;
                        if (module != null)
                        {
                            if (!LicensedItems.AreModulesLicensed(new List<string> { module.LicenseCode }))
                            {
                                return false;
                            }
                        }
                        else
                        {
                            // Catch-all for other licensed items, packages included. The single
                            // code passes if any of the four categories accepts it, and fails only
                            // when all four decline.
                            var licensedItems = obj as ILicensedItem;
                            if (licensedItems != null)
                            {
                                var items = new List<string> { licensedItems.LicenseCode };
                                if (!LicensedItems.AreFeaturesLicensed(items) && !LicensedItems.AreModulesLicensed(items)
                                                                              && !LicensedItems.AreConnectorsLicensed(items)
                                                                              && !LicensedItems.AreCommandsLicensed(items))
                                {
                                    // Not licensed for connectors/modules
                                    return false;
                                }
                            }
                            else
                            {
                                // Objects that implement none of these interfaces fall back to the
                                // attributes on their runtime type. A null obj also reaches here,
                                // where obj.GetType() throws NullReferenceException.
                                if (!IsItemLicensed(obj.GetType()))
                                {
                                    // Not licensed for entire type attributes (for example FeatureAttribute)
                                    return false;
                                }
                            }
                        }
                    }
                }
            }

            // Licensed
            return true;
        }

        /// <summary>
        /// Only the first attribute found is checked, in the order FeatureAttribute,
        /// CommandAttribute, ModuleAttribute, against the matching category. A type that carries
        /// none of them falls through to true.
        /// </summary>
        public virtual bool IsItemLicensed(Type type)
        {
            if (IsAttributePresent(type, typeof(FeatureAttribute)))
            {
                // Check the license code in the attribute
                if (!LicensedItems.AreFeaturesLicensed(new List<string>
                {
                    GetLicenseCodeName<FeatureAttribute>(type)
                }))
                {
                    return false;
                }
            }
            else if (IsAttributePresent(type, typeof(CommandAttribute)))
            {
                // Check the license code in the attribute
                if (!LicensedItems.AreCommandsLicensed(new List<string>
                {
                    GetLicenseCodeName<CommandAttribute>(type)
                }))
                {
                    return false;
                }
            }
            else if (IsAttributePresent(type, typeof(ModuleAttribute)))
            {
                // Check the license code in the attribute
                if (!LicensedItems.AreModulesLicensed(new List<string>
                {
                    GetLicenseCodeName<ModuleAttribute>(type)
                }))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Passing false counts only attributes declared on the type itself, so an attribute that
        /// exists only on a base class is not seen.
        /// </summary>
        private bool IsAttributePresent(Type type, Type attributeType)
        {
            return type.GetCustomAttributes(attributeType, false).Length > 0;
        }

        /// <summary>
        /// Attribute.IsDefined also looks at inherited attributes, but GetCustomAttributes with
        /// false does not. An attribute that is only inherited therefore passes the first test and
        /// still yields an empty string.
        /// </summary>
        private string GetLicenseCodeName<T>(Type type)
        {
            if (!Attribute.IsDefined(type, typeof(T)))
            {
                return string.Empty;
            }

            var attributes = type.GetCustomAttributes(typeof(T), false);

            if (attributes.Length > 0)
            {
                // T must be ProductItemAttribute or derive from it; any other attribute type makes
                // this cast throw InvalidCastException.
                var attribute = (ProductItemAttribute)attributes[0];
                return attribute.LicenseCode;
            }

            return string.Empty;
        }

        /// <summary>
        /// Tries the code as a module, then a feature, then a command, and stops at the first
        /// category that accepts it; otherwise the connector result decides. For example, a code
        /// known only as a command fails the first two checks and returns true at the third.
        /// </summary>
        public virtual bool IsItemLicensed(string licenseCode)
        {
            var modules = new List<string> { licenseCode };
            if (LicensedItems.AreModulesLicensed(modules))
            {
                return true;
            }

            var features = new List<string> { licenseCode };
            if (LicensedItems.AreFeaturesLicensed(features))
            {
                return true;
            }

            var commands = new List<string> { licenseCode };
            if (LicensedItems.AreCommandsLicensed(commands))
            {
                return true;
            }

            var connectors = new List<string> { licenseCode };
            return LicensedItems.AreConnectorsLicensed(connectors);
        }

        public bool IsQaOrExperimental => this.IsQA() || this.IsExperimental();

        #region ILicensedObject

        /// <summary>
        /// The packages are licensed independent module/features, but they also need general module/feature licence names for the attributes
        /// </summary>
        public string LicenseCode => PackageName;


        #endregion
    }

    /// <summary>
    /// Every older package descends from this one, so its constructor adds the base connector group
    /// before any subclass adds its own. Its display name resolves PackageName virtually, so a
    /// subclass that overrides only PackageName changes its display name too.
    /// </summary>
    internal class PackageLegacy : PackageBase
    {
        #region Constructor and Properties
        public override string PackageName => "Standard";
        public override string PackageNameDisplay => PackageName;
        public override string PackagePrefix => "";

        public PackageLegacy()
        {
            AddModule(new BaseConnectorPackageFeatureGroup());
        }

        #endregion
    }

    internal class PackageStandard : PackageLegacy
    {
        public PackageStandard()
        {
            AddModule(new ModuleStandard());
        }

        #region Constructor and Properties

        public override string PackageName => "Standard";
        public override string PackagePrefix => "STD8";

        #endregion
    }

    internal class PackageExpress : PackageLegacy
    {
        public PackageExpress()
        {
            AddModule(new ModuleExpress());
        }

        #region Constructor and Properties

        public override string PackageName => "Express";
        public override string PackagePrefix => "EXP8";

        #endregion


    }

    /// <summary>
    /// Licenses the same items as PackageStandard and inherits the display name and the STD8
    /// prefix. For example, PackageNameDisplay returns Community here.
    /// </summary>
    internal class PackageFreemium : PackageStandard
    {
        #region Constructor and Properties
        public override string PackageName => "Community";

        public PackageFreemium()
        {

        }
        #endregion
    }

    internal class PackageProfessional : PackageStandard
    {
        public PackageProfessional()
        {
            AddModule(new ModuleProfessional());
        }

        #region Constructor and Properties

        public override string PackageName => "Professional";
        public override string PackagePrefix => "PRO8";

        #endregion
    }

    /// <summary>
    /// The constructor chain gives this package, in order: base connectors, ModuleStandard,
    /// ModuleProfessional, ModuleEnterprise. Many of the packages below derive from it and inherit
    /// that set.
    /// </summary>
    internal class PackageEnterprise : PackageProfessional
    {
        public PackageEnterprise()
        {
            AddModule(new ModuleEnterprise());
        }

        #region Constructor and Properties

        public override string PackageName => "Enterprise";
        public override string PackagePrefix => "ENT8";

        #endregion
    }

    internal class PackageNonProduction : PackageEnterprise
    {
        #region Constructor and Properties
        public override string PackageName => "NonProduction";
        public override string PackagePrefix => "NON8";

        public PackageNonProduction()
        {

        }

        #endregion
    }

    internal class PackageQA : PackageEnterprise
    {
        public PackageQA()
        {
            AddModule(new QAFeatureGroup());
        }

        #region Constructor and Properties
        public override string PackageName => "QualityAssurance";
        public override string PackagePrefix => "QA";

        #endregion
    }

    /// <summary>
    /// Derives from PackagePremium, so construction also adds Premium's eight feature codes. Its
    /// object and type overloads return true without reading them. Its EXP prefix is distinct from
    /// PackageExpress's EXP8.
    /// </summary>
    internal class PackageExperimental : PackagePremium
    {
        #region Constructor and Properties
        public override string PackageName => "Experimental";

        public PackageExperimental()
        {

        }

        public override string PackagePrefix => "EXP";

        public override bool IsItemLicensed(object obj)
        {
            return true;
        }

        public override bool IsItemLicensed(Type type)
        {
            return true;
        }

        public override bool IsItemLicensed(string licenseCode)
        {
            // Every code is licensed except WonkyServer, which passes only when the license
            // manager reached through JaldaLinContext.Client reports that feature as enabled. For
            // example, RunBatch returns true at once, while WonkyServer returns whatever
            // IsFeatureEnabled returns.
            return licenseCode != "WonkyServer" || JaldaLinContext.Client.LicenseManager.IsFeatureEnabled("WonkyServer");
        }

        #endregion
    }

    internal class PackageExtremeQA : PackageQA
    {
        #region Constructor and Properties
        public override string PackageName => "QualityAssuranceExtreme";

        public PackageExtremeQA()
        {
            // Puts WonkyServer into the feature list of the QA package; PackageExperimental
            // handles this code separately.
            LicensedItems.Features.Add("WonkyServer");
        }

        #endregion
    }

    /// <summary>
    /// Adds the Salesforce feature code directly, not through a module, so IsAddonLicensed does not
    /// report it.
    /// </summary>
    internal class PackageSalesforce : PackageEnterprise
    {
        #region Constructor and Properties
        public override string PackageName => "Salesforce";

        public PackageSalesforce()
        {
            LicensedItems.Features.Add("Salesforce");
        }

        #endregion
    }

    internal class PackageDynamicsCrm : PackageEnterprise
    {
        #region Constructor and Properties
        public override string PackageName => "DynamicsCrm";

        public PackageDynamicsCrm()
        {
            LicensedItems.Features.Add("DynamicsCrm");
        }

        #endregion
    }

    /// <summary>
    /// Enterprise plus eight feature codes added directly. The object and type overloads accept
    /// everything, but the string overload is not overridden, so IsItemLicensed(string) still goes
    /// through the base lookup.
    /// </summary>
    internal class PackagePremium : PackageEnterprise
    {
        #region Constructor and Properties
        public override string PackageName => "Premium";

        public PackagePremium()
        {
            LicensedItems.Features.Add("Salesforce");
            LicensedItems.Features.Add("OData");
            LicensedItems.Features.Add("DynamicsCrm");
            LicensedItems.Features.Add("QuickBooksSource");
            LicensedItems.Features.Add("QuickBooksDest");
            LicensedItems.Features.Add("ScopedTransformationPassthru");
            LicensedItems.Features.Add("RunTransfer");
            LicensedItems.Features.Add("RunBatch");
        }

        public override bool IsItemLicensed(object obj)
        {
            return true;
        }

        public override bool IsItemLicensed(Type type)
        {
            return true;
        }

        #endregion
    }

    internal class PackageSmallBusiness : PackageEnterprise
    {
        #region Constructor and Properties

        public override string PackageName => "Small Business";

        public PackageSmallBusiness()
        {

        }
        #endregion

    }

    internal class PackageEDI : PackageEnterprise
    {
        #region Constructor and Properties

        public override string PackageName => "EDI";

        /// <summary>
        /// Once the base check passes, every branch below returns true, so the result equals
        /// base.IsItemLicensed(obj). For example, an object that base rejects returns false, and
        /// one it accepts returns true whatever its first connector is.
        /// </summary>
        public override bool IsItemLicensed(object obj)
        {
            if (!base.IsItemLicensed(obj))
            {
                return false;
            }

            var dObj = obj as ILicensedObject;
            if (dObj != null)
            {
                // The first connector on each side is read by index. Both lists must be non-empty
                // here, because an empty one throws ArgumentOutOfRangeException. The destination
                // side is read only when the source side does not match.
                if (dObj.SourceConnectors.ToList()[0].LicenseCode == "EdiLayout" ||
                    dObj.DestinationConnectors.ToList()[0].LicenseCode == "EdiLayout")
                {
                    return true;
                }
            }
            else
            {
                return true;
            }

            return true;
        }

        #endregion
        public PackageEDI()
        {

        }
    }

    internal class PackageReportMiner : PackageLegacy
    {
        public PackageReportMiner()
        {
            AddModule(new ModuleReportMiner());
        }

        #region Constructor and Properties

        public override string PackageName => "ReportMiner";

        #endregion
    }

    /// <summary>
    /// Runs after PackageReportMiner's constructor, so the modules added are base connectors,
    /// ModuleReportMiner, ModuleReportMiner again, then ModuleReportMinerEnterprise.
    /// </summary>
    internal class PackageReportMinerEnterprise : PackageReportMiner
    {
        public PackageReportMinerEnterprise()
        {
            AddModule(new ModuleReportMiner());
            AddModule(new ModuleReportMinerEnterprise());
        }

        #region Constructor and Properties

        public override string PackageName => "ReportMinerEnterprise";

        #endregion
    }
    internal class PackageEDIConnect : PackageLegacy
    {
        public PackageEDIConnect()
        {
            AddModule(new ModuleEDIConnect());
        }

        #region Constructor and Properties

        public override string PackageName => "EDIConnect";

        #endregion
    }
    
    /// <summary>
    /// Same as an Enterprise package, but with an explicit COBOL layout connector
    /// </summary>
    internal class PackageCOBOL : PackageEnterprise
    {
        #region Constructor and Properties
        public override string PackageName => "COBOL";

        public PackageCOBOL()
        {
            // Adds CobolLayout straight to the connector collection, outside any module, so
            // IsAddonLicensed does not list it.
            LicensedItems.Connectors.Add("CobolLayout");
        }

        /// <summary>
        /// Same shape as PackageEDI: once the base check passes, every branch returns true. For
        /// ILicensedObject arguments, both connector lists must still be non-empty.
        /// </summary>
        public override bool IsItemLicensed(object obj)
        {
            if (!base.IsItemLicensed(obj)) return false;

            var dObj = obj as ILicensedObject;
            if (dObj != null)
            {
                if (dObj.SourceConnectors.ToList()[0].LicenseCode == "CobolLayout" ||
                    dObj.DestinationConnectors.ToList()[0].LicenseCode == "CobolLayout")
                {
                    return true;
                }
            }
            else
            {
                return true;
            }

            return true;
        }
        #endregion
    }


    #endregion
}
