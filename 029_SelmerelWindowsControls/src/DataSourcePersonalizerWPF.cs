/*
 * Static helpers that store connection settings in the current user's context. There are two
 * stores: a last-used DatabaseInfo kept per tag, and most-recently-used lists of DataSource
 * objects saved as XML. Before saving, each store works on a copy and blanks the table name and
 * schema and sets CreateNewTable. The caller's object is left unchanged, and only connection-level
 * details are kept.
 */
using Selmerel.Core;
using Selmerel.Persistence;
using System;
using System.Collections.Generic;

namespace Selmerel.WindowsControls
{
    public class DataSourcePersonalizerWPF
    {
        /// <summary>
        /// Looked up again from the client context on every access.
        /// </summary>
        private static UserContext UserContext
        {
            get
            {
                return JaldaLinContext.Client.UserContext;
            }
        }

        public static void SaveLast(string tag, DatabaseInfo dbInfo)
        {
            // Works on a copy so the caller's DatabaseInfo keeps its table details.
            DatabaseInfo copy = new DatabaseInfo(dbInfo);
            RemoveTableInfo(copy);
            UserContext.SerializeAndDeposit(tag, copy);
        }

        public static DatabaseInfo GetLast(string tag)
        {
            // The `as` cast gives null when the retrieved object is not a DatabaseInfo.
            return UserContext.RetrieveAndDeserialize(tag, typeof(DatabaseInfo)) as DatabaseInfo;
        }

        /// <summary>
        /// Blanks the table name and schema in both places they are held, and sets CreateNewTable
        /// to true. The DatabaseInfo passed in is changed in place.
        /// </summary>
        private static void RemoveTableInfo(DatabaseInfo dbInfo)
        {
            dbInfo.TableInfo.Name = string.Empty;
            dbInfo.TableInfo.Schema = string.Empty;
            dbInfo.CreateNewTable = true;
            dbInfo.TableSchema = string.Empty;
            dbInfo.TableName = string.Empty;
        }

        public static List<DataSource> RetrieveMru(string mruTag)
        {
            return RetrieveMru(mruTag, null);
        }

        public static List<DataSource> RetrieveMru(string mruTag, List<DataProviderType> providerTypes)
        {
            // A null or empty tag gives an empty list without reading the MRU manager.
            if (string.IsNullOrEmpty(mruTag))
            {
                return new List<DataSource>();
            }

            var mruManager = JaldaLinContext.Client.UserContext.Personalizer.MruManager;
            var results = new List<DataSource>();
            var theList = mruManager.GetListForDisplay(mruTag);
            foreach (var mruItem in theList)
            {
                try
                {
                    var desc = mruItem.Description;
                    // The item Description holds the XML that SaveMru stored. An entry that fails
                    // with CPException is skipped, and other exceptions are thrown to the caller.
                    var dataSource = (DataSource)XmlConverter.XmlToClassObject(desc, typeof(DataSource));

                    var providerTypeLicensed = JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed(dataSource.DatabaseInfo.DataProvider.ToString());

                    // With no filter, every entry is returned and the licence is not checked. With
                    // a filter, an entry must be in the list and also be licensed. `&` evaluates
                    // both operands.
                    if (providerTypes == null || providerTypes.Count == 0 ||
                        (providerTypes.Contains(dataSource.DatabaseInfo.DataProvider) & providerTypeLicensed))
                    {
                        results.Add(dataSource);
                    }
                }
                catch (CPException)
                {

                }
            }

            return results;
        }

        public static void SaveMru(string mruTag, DataSource dataSource)
        {
            // clone MRU item, and remove table info from the clone
            var clone = new DataSource((DatabaseInfo)dataSource.DatabaseInfo.Clone());
            RemoveTableInfo(clone.DatabaseInfo);

            // clone.ToString() becomes the display text and the XML becomes the description that
            // RetrieveMru reads back.
            JaldaLinContext.Client.UserContext.AddMruInstance(mruTag, clone.ToString(), XmlConverter.ClassObjectToXml(clone), null, null);
        }
    }
}
