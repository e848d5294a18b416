/*
 * Builds a shared map from tag group names to the descriptions of small private enums, one enum
 * per group, by passing each enum type to EnumProcessor.GetDescriptions.
 */
using System.Collections.Generic;
using Selmerel.Localization;

namespace Selmerel.Core.Localization
{
    public class TemplateTags
    {
        /// <summary>
        /// Static and shared by every caller; LoadTags fills this same instance and returns it
        /// rather than building a new one.
        /// </summary>
        public static Dictionary<string, object> Tags =new Dictionary<string, object>();
        /// <summary>
        /// Dictionary.Add throws ArgumentException on a repeated key, so a second call on the same
        /// Tags fails at the first group; call it once.
        /// </summary>
        public static Dictionary<string, object> LoadTags()
        {
            Tags.Add(TagGroup.Database.ToString(), EnumProcessor.GetDescriptions(typeof(Database)));

            Tags.Add(TagGroup.Cloud.ToString(), EnumProcessor.GetDescriptions(typeof(Cloud)));

            Tags.Add(TagGroup.File.ToString(), EnumProcessor.GetDescriptions(typeof(File)));

            Tags.Add(TagGroup.DataWarehouse.ToString(), EnumProcessor.GetDescriptions(typeof(DataWarehouse)));
            
            Tags.Add(TagGroup.AI.ToString(), EnumProcessor.GetDescriptions(typeof(Ai)));
            return Tags;
        }

        /// <summary>
        /// These private enums exist only to be passed as types to EnumProcessor.GetDescriptions in
        /// LoadTags.
        /// </summary>
        private enum Ai
        {
            AI
        }
        private enum DataWarehouse
        {
            DimensionLoader,
            DimensionLookup,
            FactTableLoader
        }

        private enum Cloud
        {
            Azure,
            One,
            Google,
        }
        private enum Database
        {
            Oracle,
            SQL,
            ODBC,
            Access,
            Redshift,
        }

       
        /// <summary>
        /// Inside this class, typeof(File) in LoadTags resolves to this nested enum.
        /// </summary>
        private enum File
        {
            Workbook,
            Comma,
            Text,
            Table,
            Delimiter,
            COBOL,
            File
        }
    }
}   
