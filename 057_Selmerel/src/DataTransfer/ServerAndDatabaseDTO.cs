/*
 * Pairs one lineage server's details with its database names, both starting empty.
 */
using Selmerel.Transfer;

namespace Selmerel.DataTransfer;

public class ServerAndDatabaseDTO
{
    public LineageServerInfo ServerInfo { get; set; } = new LineageServerInfo();

    public List<string> Databases { get; set; } = new List<string>();
}
