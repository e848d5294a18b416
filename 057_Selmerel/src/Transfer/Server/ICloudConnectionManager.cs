/*
 * Internal registry of cloud FTP connection infos: add by key, look up, list by FSConnectionType,
 * remove by shared connection name, plus a change event.
 */
using System;
using Selmerel.Core;
using Selmerel.Core.Files;

namespace Selmerel.Transfer.Server;

interface ICloudConnectionManager
{
    event EventHandler OnCloudInfosChanged;

    void AddCloudConnectionInfo(string key, FtpConnectInfo connection);
    FtpConnectInfo GetCloudInfo(string sharedConnectionName);
    IFSConnection GetCloudConnection(string key);
    FtpConnectInfo[] GetCloudInfos(FSConnectionType type);
    void RemoveCloudInfo(string sharedConnectionName);
}
