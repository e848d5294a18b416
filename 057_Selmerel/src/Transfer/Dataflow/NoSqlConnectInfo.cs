/*
 * Exposes a `DatabaseInfo`'s NoSQL connection fields as parameterized properties. Each getter and
 * setter passes straight through to `DbInfo`, and the wrapper holds no state of its own. An edit
 * therefore changes the shared `DatabaseInfo`, even though the MongoDB source creates a new
 * wrapper on each read.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

public class NoSqlConnectInfo
{
  public NoSqlConnectInfo(DatabaseInfo dbInfo)
  {
    DbInfo = dbInfo;
  }

  public DatabaseInfo DbInfo { get; set; }

  [Parameterize(354)]
  public string Database
  {
    get => DbInfo.Database;
    set => DbInfo.Database = value;
  }

  [Parameterize(361)]
  public string AuthenticationDatabase
  {
    get => DbInfo.AuthenticationDatabase;
    set => DbInfo.AuthenticationDatabase = value;
  }

  [Parameterize(368)]
  public bool IsReplicaEnabled
  {
    get => DbInfo.IsReplicaEnabled;
    set => DbInfo.IsReplicaEnabled = value;
  }

  [Parameterize(375)]
  public bool UseTLS
  {
    get => DbInfo.UseTLS;
    set => DbInfo.UseTLS = value;
  }

  [Parameterize(382)]
  public string ReplicaServers
  {
    get => DbInfo.ReplicaServers;
    set => DbInfo.ReplicaServers = value;
  }

  [Parameterize(389)]
  public string Password
  {
    get => DbInfo.Password;
    set => DbInfo.Password = value;
  }

  [Parameterize(396)]
  public string Server
  {
    get => DbInfo.Server;
    set => DbInfo.Server = value;
  }

  [Parameterize(403)]
  public string User
  {
    get => DbInfo.User;
    set => DbInfo.User = value;
  }

  [Parameterize(410)]
  public int Port
  {
    get => DbInfo.Port;
    set => DbInfo.Port = value;
  }
}
