/*
 * Pairs a deployment with the dashboard content shown for it.
 */
using Selmerel.Core;

namespace Selmerel.DataContracts;

public class DashboardDisplay
{
    public Deployment Deployment { get; set; }

    public string DashboardContent { get; set; }
}
