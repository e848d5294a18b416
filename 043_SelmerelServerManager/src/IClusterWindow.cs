/*
 * Contract for a window that shows data for a cluster.
 */
using System.Threading.Tasks;
using Selmerel.Core;

namespace Selmerel.ServerManager;

interface IClusterWindow
{
    ClusterInfo ClusterInfo { get; set; }
    Task ShowDataAsync();
}
