/*
 * Describes a database's tenant capacity as XML under the root element DbResource: the current
 * tenant count against MaxTenants, which defaults to 10, plus provisioning status and time.
 */
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using Selmerel.Events;

namespace Selmerel.MultitenantLandlordService.Server;

[XmlRoot(ElementName = "DbResource")]
public class DbResourcePayload
{
    public MinimalDatabaseInfo DbInfo { get; set; }

    public int CurrentTenants { get; set; }

    public DbProvisionStatus Status { get; set; }

    public DateTimeOffset? ProvisionedAt { get; set; }

    [SuppressMessage("ReSharper", "AutoPropertyCanBeMadeGetOnly.Global")]
    public int MaxTenants { get; set; } = 10;
}
