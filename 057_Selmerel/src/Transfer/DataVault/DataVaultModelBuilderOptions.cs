/*
 * Settings that drive data vault model generation: which audit fields go on hubs, links and
 * satellites, their names and domains, the surrogate key type and length, and how entity names are
 * decorated. GetName and GetSurrogateKeyName derive entity and key names from these settings.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Transfer.DataVault
{
    public class DataVaultModelBuilderOptions
    {
        #region -- Fields --

        public bool AddBusinessKeysToLinks { get; set; } = false;

        public List<string> ActionsToExclude { get; set; } = new List<string>();

        public DataVaultSurrogateKeyType SurrogateKeyType { get; set; } = DataVaultSurrogateKeyType.MD5Hash;

        public bool AddRecordHashToSatellites { get; set; } = true;

        public bool AddFirstLoadedDateToHubs { get; set; } = true;

        public bool AddFirstLoadedDateToLinks { get; set; } = true;

        public bool AddLoadedDateToSatellites { get; set; } = true;

        public string FirstLoadedDateFieldName { get; set; } = "FirstLoadedDate";

        public string LoadedDateFieldName { get; set; } = "LoadedDate";

        public string SurrogateKeySuffix { get; set; } = "Key";

        public EntityNameAdditionPlacementType NameAdditionPlacement { get; set; } = EntityNameAdditionPlacementType.Suffix;

        /// <summary>
        /// A new Guid is generated for each options instance unless it is set explicitly.
        /// </summary>
        public Guid SelfIdentifier { get; set; } = Guid.NewGuid();

        public string HubNameAddition { get; set; } = "Hub";
        
        public string LinkNameAddition { get; set; } = "Link";

        public string SatelliteNameAddition { get; set; } = "Sat";

        public bool AddLoadSourceFieldToHubs { get; set; } = true;

        public bool AddLoadSourceFieldToLinks { get; set; } = true;

        public bool AddLoadSourceFieldToSatellites { get; set; } = true;

        // By default, we set it to 32, which is the length of MD5
        // However, another hashing algorithm can be used, based on the user's needs.
        public int HashSurrogateKeyLength { get; set; } = 32;

        public Domain LoadSourceDomain { get; set; } = new Domain()
        {
            Name = "LoadSource",
            DataType = DataType.String,
            CoreDbType = CoreDbType.NVarChar,
            Length = 20,
            AllowsNull = false
        };

        /// <summary>
        /// This length of 32 is set separately from HashSurrogateKeyLength, so changing one does
        /// not change the other.
        /// </summary>
        public Domain RecordHashDomain { get; set; } = new Domain()
        {
            Name = "RecordHash",
            DataType = DataType.String,
            CoreDbType = CoreDbType.NVarChar,
            Length = 32,
            AllowsNull = false
        };

        #endregion

        #region -- Methods --

        /// <summary>
        /// Hubs, links and satellites get their configured addition, and any other entity type
        /// returns the name unchanged. Only Prefix placement puts the addition first; every other
        /// placement appends it. For example, "Customer" as a DvHub gives "CustomerHub" by default,
        /// or "HubCustomer" with Prefix.
        /// </summary>
        public string GetName(string originalName, DataModelEntityType entityType)
        {
            var nameAddition = entityType switch
            {
                DataModelEntityType.DvHub => HubNameAddition,
                DataModelEntityType.DvLink => LinkNameAddition,
                DataModelEntityType.DvSatellite => SatelliteNameAddition,
                _ => null
            };

            if (nameAddition is not null)
            {
                return NameAdditionPlacement != EntityNameAdditionPlacementType.Prefix ?
                    originalName + nameAddition :
                    nameAddition + originalName;
            }

            return originalName;
        }

        /// <summary>
        /// Appends SurrogateKeySuffix with no separator, so "Customer" gives "CustomerKey" with the
        /// default suffix.
        /// </summary>
        public string GetSurrogateKeyName(string actionName)
        {
            return actionName + SurrogateKeySuffix;
        }

        #endregion
    }
}
