using System;
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Packaging
{
    /// <summary>
    /// Anything that can be switched on or off by a license code.
    /// </summary>
    public interface ILicensedItem
    {
        string LicenseCode { get; }
    }
    
    /// <summary>
    /// A licensed item that also lists the connectors it uses as sources and as destinations.
    /// </summary>
    public interface ILicensedObject : ILicensedItem
    {
        IEnumerable<ILicensedConnector> SourceConnectors { get; }

        IEnumerable<ILicensedConnector> DestinationConnectors { get; }
    }

    /// <summary>
    /// Licensing checks for the current package; the overloads accept an object, a license code or
    /// a type so callers can check whichever they hold.
    /// </summary>
    public interface IPackage : ILicensedItem
    {
        /// <summary>
        /// Name of the package without spaces.
        /// </summary>
        string PackageName { get; }

        /// <summary>
        /// Name of the package for display purposes. (EX: "Report Miner)
        /// </summary>
        string PackageNameDisplay { get; }

        /// <summary>
        /// Prefix of the nuget artifacts associated with this package.
        /// </summary>
        string PackagePrefix { get; }

        /// <summary>
        /// List of items that are licensed in this package.
        /// </summary>
        LicensedItems LicensedItems { get; }

        /// <summary>
        /// Gets whether the specified object is licensed or not.
        /// </summary>
        /// <param name="obj">Object to check.</param>
        /// <returns><b>True</b> if the specified object is licensed; <b>False</b> otherwise.</returns>
        bool IsItemLicensed(object obj);

        /// <summary>
        /// Gets whether the specified license code is licensed or not.
        /// </summary>
        /// <param name="licenseCode">License code to check.</param>
        /// <returns><b>True</b> if the license code is licensed; <b>False</b> otherwise.</returns>
        bool IsItemLicensed(string licenseCode);

        /// <summary>
        /// Type-based overload; it has no doc comment, but it returns true when the given type is
        /// licensed, like the other overloads.
        /// </summary>
        bool IsItemLicensed(Type type);

        /// <summary>
        /// Gets whether the specified addon is licensed or not
        /// </summary>
        /// <param name="addonName">Name of the addon</param>
        /// <returns><b>True</b> if the specified addon is licensed</returns>
        bool IsAddonLicensed(string addonName);

        /// <summary>
        /// Returned true if the package is a releast or experimental version. This will be false for versions built off of branches.
        /// </summary>
        public bool IsQaOrExperimental { get; }
    }

    /// <summary>
    /// Gives access to the package in effect.
    /// </summary>
    public interface IPackageManager
    {
        IPackage CurrentPackage { get; }
    }

    
}
