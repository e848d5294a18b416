/*
 * Reads and writes a CloudConnectionManager as an XML file. Loading deserializes the public Infos
 * array and indexes each entry by its sharedConnectionName in the manager's table. Saving copies
 * only Direct-type entries back into Infos before it writes. The public loader does not throw: a
 * missing file gives an empty manager, and a read error is reported through the host and also
 * gives an empty manager.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Core.Files;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Server
{
    public static class CloudInfoPersister
    {
        public static CloudConnectionManager LoadCloudConnectionManager(
            string filePath,
            IServerComponentHost host)
        {
            try
            {
                // Any failure inside Load, including a duplicate name in the file, ends in one of
                // the handlers below.
                return FilePath.FileExists(filePath) ? Load(filePath) : new CloudConnectionManager();
            }
            catch (CPException ex)
            {
                host.RaiseErrorEvent(new ErrorInfo(ex));
                return new CloudConnectionManager();
            }
            catch (Exception ex)
            {
                host.RaiseErrorEvent(new ErrorInfo(ex));
                return new CloudConnectionManager();
            }
        }

        internal static CloudConnectionManager Load(string filePath)
        {
            var connection = (CloudConnectionManager)XmlConverter.XmlFileToClassObject(
                filePath,
                typeof(CloudConnectionManager));

            // Add throws on a repeated name. A file that holds two entries named the same loses
            // every entry, because the caller then falls back to an empty manager.
            foreach (var info in connection.Infos)
            {
                connection.CloudInfos.Add(info.sharedConnectionName, info);
            }

            return connection;
        }

        private static void Save(
            CloudConnectionManager connection,
            string filePath)
        {
            // Entries of any other connection type stay in memory but are left out of the file, so
            // they are gone after a reload.
            var infos = new List<FtpConnectInfo>();
            foreach (var item in connection.CloudInfos)
            {
                if (item.Value.Type == FSConnectionType.Direct)
                {
                    infos.Add(item.Value);
                }
            }

            // Overwrites Infos on the manager passed in, so the in-memory object also shows the
            // filtered list after saving.
            connection.Infos = infos.ToArray();
            XmlConverter.ClassObjectToXmlFile(connection, filePath);
        }

        internal static void SaveCloudConnectionManager(
            CloudConnectionManager connection,
            string filePath)
        {
            Save(connection, filePath);
        }
    }
}
