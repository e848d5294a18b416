/*
 * Keeps a table of remote connection settings keyed by shared connection name and turns a name
 * into a live connection. Settings for the Local and TransferServer providers are never stored.
 * The internal CloudInfos dictionary is the working table. The public Infos array is the form
 * CloudInfoPersister reads and writes, copying it into and out of the table. Adding or removing an
 * entry raises OnCloudInfosChanged.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core.Files;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Server
{
    [Serializable]
    public class CloudConnectionManager : ICloudConnectionManager
    {
        /// <summary>
        /// Because this member is internal, XmlSerializer skips it, so only Infos reaches the XML
        /// file.
        /// </summary>
        internal Dictionary<string, FtpConnectInfo> CloudInfos { get; set; } = new Dictionary<string, FtpConnectInfo>();
        public FtpConnectInfo[] Infos { get; set; }
        public FSConnectionType Type { get; set; }

        public void AddCloudConnectionInfo(string key, FtpConnectInfo connection)
        {
            // Local and TransferServer settings are dropped without an error or an event.
            switch (connection.ProviderType)
            {
                case FSProviderType.Local:
                case FSProviderType.TransferServer:
                    return;
            }

            // Removing the key before Add lets a duplicate key replace the earlier entry instead
            // of making Add throw ArgumentException.
            if (CloudInfos.ContainsKey(key))
            {
                CloudInfos.Remove(key);
            }

            CloudInfos.Add(key, connection);
            // Notifies subscribed listeners, if any.
            OnCloudInfosChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Returns null both for a null or empty name and for a name that is not in the table.
        /// </summary>
        public FtpConnectInfo GetCloudInfo(string sharedConnectionName)
        {
            if (string.IsNullOrEmpty(sharedConnectionName))
            {
                return null;
            }


            if (CloudInfos.TryGetValue(sharedConnectionName, out var info))
            {
                return info;
            }

            return null;
        }

        public FtpConnectInfo[] GetCloudInfos(FSConnectionType type)
        {
            // Builds a new array on each call, which is empty when no entry has the requested
            // type.
            return CloudInfos.Values.Where(item => item.Type == type).ToArray();
        }

        public void RemoveCloudInfo(string sharedConnectionName)
        {
            // Removing a missing name changes nothing, but the event below still fires.
            CloudInfos.Remove(sharedConnectionName);
            OnCloudInfosChanged?.Invoke(this, EventArgs.Empty);
        }

        public IFSConnection GetCloudConnection(string sharedConnectionName)
        {
            return CreateConnection(sharedConnectionName);
        }

        private IFSConnection CreateConnection(string sharedConnectionName)
        {
            if (string.IsNullOrEmpty(sharedConnectionName))
            {
                return null;
            }

            // The reserved names are checked before the table, so a stored entry named "Local" or
            // "SERVER" is never used here. "SERVER" maps to the local file system connection.
            switch (sharedConnectionName)
            {
                case "Local":
                    throw new Exception(Messages.ThisConnectionShouldNotBeHereShouldBeResolvedOnTheClient.Text);
                case "SERVER":
                    return FtpConnectInfo.Local.CreateConnection();
            }

            // A failure in the lookup, the provider or the connection factory comes back as a
            // ServerException, with the first error kept as the inner exception.
            try
            {
                var info = GetCloudInfo(sharedConnectionName);
                var provider = info.GetProvider();
                var connection = provider.CreateConnection(info);
                return connection;
            }
            catch (Exception ex)
            {
                throw new ServerException(Messages.CouldNotCreateConnection.Text, ex);
            }
        }

        public event EventHandler OnCloudInfosChanged;
    }
}
