/*
 * Builds the package object that states what the current licence allows. GetPackage reads the
 * package name from the licence manager, and GetPackageByName maps that name to a concrete package
 * class. It then layers on extra items in a fixed order: the ChangeLicense command, connector
 * features and restrictions, server-manager modules, features derived from licensed layouts,
 * legacy features, and last the add-on groups from PackageAddons whose names the package reports
 * as licensed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Packaging.PriceMatrixPackages;

namespace Selmerel.Packaging
{
    internal class PackageFactory
    {
        /// <summary>
        /// A connector key K is looked up on the licence manager as "R_" + K, so "Oracle" is
        /// checked as "R_Oracle".
        /// </summary>
        private const string RestrictionPrefix = "R_";
        private readonly ILicenseManager _LicenseManager;

        /// <summary>
        /// Leaves _LicenseManager null. GetPackage and GetPackageByName both dereference it, so
        /// they need the constructor that takes a licence manager.
        /// </summary>
        public PackageFactory()
        {
        }

        public PackageFactory(ILicenseManager licenseManager)
        {
            _LicenseManager = licenseManager ?? throw new ArgumentNullException(nameof(licenseManager));
        }

        internal IPackage GetPackage()
        {
            return GetPackageByName(_LicenseManager.PackageName);
        }

        internal IPackage GetPackageByName(string packageName)
        {
            IPackage package;

            // Matching is exact and case-sensitive, which is why both "DynamicsCrm" and
            // "DynamicsCRM" are listed. A null or unrecognized name falls to default and yields
            // PackageExperimental.
            switch (packageName)
            {
                case "Unlicensed":
                    package = new PackageUnlicensed();
                    break;
                case "UnactivatedClient":
                    package = new PackageUnactivated();
                    break;
                // Trial is resolved by product. ReportMiner on Desktop gets the personal edition;
                // any other pair, for example ReportMiner on a non-Desktop type, gets the Data
                // Integrator edition.
                case "Trial":
                    if (JaldaLinContext.Product == Product.ReportMiner && JaldaLinContext.ProductType == ProductType.Desktop)
                    {
                        package = new PackageReportMinerPersonalEdition();
                    }
                    else
                    {
                        package = new PackageLorlaviaDataIntegratorEdition();
                    }

                    break;
                case "Enterprise Beta":
                    package = new PackageLorlaviaBeta();
                    break;
                case "ReportMiner Personal Use":
                    package = new PackageReportMinerPersonalEdition();
                    break;
                case "Lorlavia - Student Edition":
                    package = new PackageLorlaviaStudentEdition();
                    break;
                case "Lorlavia - ReportMiner Edition":
                    package = new PackageLorlaviaReportMinerEdition();
                    break;
                case "Lorlavia - EDIConnect Edition":
                    package = new PackageLorlaviaEdiEdition();
                    break;
                case "Lorlavia - Data Integrator":
                    package = new PackageLorlaviaDataIntegratorEdition();
                    break;
                case "Lorlavia - Data Warehousing Edition":
                    package = new PackageLorlaviaDataWarehousingEdition();
                    break;
                case "Server Management Edition":
                    package = new PackageReadOnlyEdition();
                    break;
                case "COBOL":
                    package = new PackageCOBOL();
                    break;
                case "EDI":
                    package = new PackageEDI();
                    break;
                case "EDIConnect":
                    package = new PackageEDIConnect();
                    break;
                case "Premium":
                    package = new PackagePremium();
                    break;
                case "Salesforce":
                    package = new PackageSalesforce();
                    break;
                case "DynamicsCrm":
                case "DynamicsCRM":
                    package = new PackageDynamicsCrm();
                    break;
                case "Small Business":
                    package = new PackageSmallBusiness();
                    break;
                case "Standard":
                    package = new PackageStandard();
                    break;
                case "Community":
                    package = new PackageFreemium();
                    break;
                case "Professional":
                    package = new PackageProfessional();
                    break;
                case "Express":
                    package = new PackageExpress();
                    break;
                case "Custom":
                case "Enterprise":
                    package = new PackageEnterprise();
                    break;
                case "Experimental":
                    package = new PackageExperimental();
                    break;
                case "QualityAssurance":
                    package = new PackageQA();
                    break;
                case "ReportMiner":
                    package = new PackageReportMiner();
                    break;
                case "ReportMinerEnterprise":
                    package = new PackageReportMinerEnterprise();
                    break;
                default:
                    package = new PackageExperimental();
                    break;
            }

            package.LicensedItems.Commands.Add("ChangeLicense");

            // Each cast to PackageBase requires the package chosen above to derive from it, or it
            // throws InvalidCastException. Connector additions run before the later steps, so the
            // keys they add are already present when those steps query the package.
            AddAdditionalConnectors((PackageBase)package);

            // One licence flag grants both the server manager and scheduler modules, the same pair
            // SchedulerFeatureGroup carries.
            if (_LicenseManager.IsFeatureEnabled("ModuleServerManager"))
            {
                package.LicensedItems.Modules.Add("ModuleServerManager");
                package.LicensedItems.Modules.Add("ModuleScheduler");
            }

            AddTemplatesBasedOnConnectors((PackageBase)package);
            AddLegacyFeatures((PackageBase)package);
            AddExperimentalFeatures((PackageBase)package);
            // Runs last, so add-on names are tested against the package after every earlier
            // addition.
            AddAddons((PackageBase)package);

            return package;
        }

        private void AddAddons(PackageBase packageBase)
        {
            // Where is evaluated element by element during the loop. A module added for an earlier
            // group is therefore already in place when a later group's name is tested.
            foreach (var module in new PackageAddons().Addons.Where(module => packageBase.IsItemLicensed(module.ModuleName)))
            {
                packageBase.AddModule(module);
            }
        }

        /// <summary>
        /// Derives extra features from layout items the package already holds; for example, a
        /// licensed EdiLayout adds the five EDI features that EdiFeatureGroup also lists. Only the
        /// OCR check reads the licence manager instead of the package.
        /// </summary>
        private void AddTemplatesBasedOnConnectors(PackageBase packageBase)
        {
            if (packageBase.IsItemLicensed("CobolLayout"))
            {
                packageBase.LicensedItems.Features.Add("COBOLSource");
            }

            if (packageBase.IsItemLicensed("XmlLayout"))
            {
                packageBase.LicensedItems.Features.Add("XmlSource");
            }

            if (packageBase.IsItemLicensed("EdiLayout"))
            {
                packageBase.LicensedItems.Features.Add("EdiBuilder");
                packageBase.LicensedItems.Features.Add("EdiDestinationFile");
                packageBase.LicensedItems.Features.Add("EDIParser");
                packageBase.LicensedItems.Features.Add("EDISourceFile");
                packageBase.LicensedItems.Features.Add("RunEdiAck");
            }

            if (_LicenseManager.IsFeatureEnabled("OCR"))
            {
                packageBase.LicensedItems.Features.Add("OCR");
            }
        }

        private void AddLegacyFeatures(PackageBase package)
        {
            // Only legacy licences get these two features and the module; other packages pass
            // through unchanged.
            if (_LicenseManager.IsLegacyLicense)
            {
                package.LicensedItems.Features.Add("RunTransfer");
                package.LicensedItems.Features.Add("RunBatch");

                package.LicensedItems.Modules.Add("ModuleDataModel");
            }
        }

        private void AddExperimentalFeatures(PackageBase package)
        {
            var allowBetaFeatures = _LicenseManager.AllowBetaFeatures;
        }

        private void AddAdditionalConnectors(PackageBase package)
        {
            // Each key in the LicensedConnectors list is tested twice: as is, to add a feature,
            // and with the prefix, to add a restriction. One connector can therefore be both
            // licensed and restricted. Cast<string> throws if the list holds an element that is
            // not a string.
            foreach (var connectorKey in LicensedConnectors.Instance.List.Cast<string>().Where(connectorKey =>
                         _LicenseManager.IsFeatureEnabled(connectorKey)))
            {
                package.LicensedItems.Features.Add(connectorKey);
            }

            foreach (var connectorKey in LicensedConnectors.Instance.List.Cast<string>().Where(connectorKey =>
                         _LicenseManager.IsFeatureEnabled(RestrictionPrefix + connectorKey)))
            {
                package.LicensedItems.Restrictions.Add(connectorKey);
            }

            // The null-conditional covers both a missing PackagePickerDefault and a missing
            // AdditionalFeatures list. Either case returns after the connector and restriction
            // additions.
            if (_LicenseManager.PackagePickerDefault?.AdditionalFeatures == null) return;

            foreach (var additionalFeature in _LicenseManager.PackagePickerDefault.AdditionalFeatures)
            {
                package.LicensedItems.Features.Add(additionalFeature);
            }
        }
    }
}
