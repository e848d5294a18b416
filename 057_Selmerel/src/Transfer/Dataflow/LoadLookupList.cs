using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer;
namespace Selmerel.Transfer.Dataflow;

/// <summary>
/// A collection of dimension informations.
/// </summary>
public class LoadLookupList : NamedObjectList<LoadLookupInfo>
{
    /// <summary>
    /// Gets an enumerable of Date Dimensions.
    /// </summary>
    public IEnumerable<LoadLookupInfo> DateDimensions => this.Where(x => x.DimensionType == DimensionType.Date);

    /// <summary>
    /// Gets an enumerable of Time Dimensions.
    /// </summary>
    public IEnumerable<LoadLookupInfo> TimeDimensions => this.Where(x => x.DimensionType == DimensionType.Time);

    /// <summary>
    /// Gets an enumerable of General Dimensions and DV Hubs.
    /// </summary>
    public IEnumerable<LoadLookupInfo> GeneralDimensions => this.Where(x => x.DimensionType is DimensionType.General or DimensionType.DvHub);

    /// <summary>
    /// Gets an enumerable of DV Hubs.
    /// </summary>
    public IEnumerable<LoadLookupInfo> DvHubs => this.Where(x => x.DimensionType == DimensionType.DvHub);

    /// <summary>
    /// Gets an enumerable of DV Links.
    /// </summary>
    public IEnumerable<LoadLookupInfo> DvLinks => this.Where(x => x.DimensionType == DimensionType.DvLink);
}
