/*
 * Contract for building the set of job-monitoring controls.
 */
using Selmerel.Core;

namespace Selmerel.ServerManager;

public interface IViewBuilderStrategy
{
    IJobMonitoringControl[] BuildViews();
}
