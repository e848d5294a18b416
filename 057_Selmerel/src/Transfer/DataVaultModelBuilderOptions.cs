/*
 * Holds the settings DataVaultModelBuilder reads: which load-source, load-date and record-hash
 * fields to add to hubs, links and satellites, their names and domains, the surrogate key's form,
 * and how new entity names are built.
 */
using System;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
	public class DataVaultModelBuilderOptions
	{
		public bool AddFirstLoadedDateToHubs { get; set; } = true;
		public bool AddFirstLoadedDateToLinks { get; set; } = true;
		public bool AddLoadedDateToSatellites { get; set; } = true;
		public string FirstLoadedDateFieldName { get; set; } = "FirstLoadedDate";
		public string LoadedDateFieldName { get; set; } = "LoadedDate";

		public string SurrogateKeySuffix { get; set; } = "Key";

		public DataVaultSurrogateKeyType SurrogateKeyType { get; set; }

		public EntityNameAdditionPlacementType NameAdditionPlacement { get; set; } = EntityNameAdditionPlacementType.Suffix;

		public string HubNameAddition { get; set; } = "Hub";

		public string LinkNameAddition { get; set; } = "Link";

		public string SatelliteNameAddition { get; set; } = "Sat";

		public bool AddLoadSourceFieldToHubs { get; set; } = true;

		public bool AddLoadSourceFieldToLinks { get; set; } = true;

		public bool AddLoadSourceFieldToSatellites { get; set; } = true;

		public Domain LoadSourceDomain { get; set; } = new Domain() { Name = "LoadSource", DataType = DataType.String, CoreDbType = CoreDbType.Text, Length = 20 };

		/// <summary>
		/// Length of the Char surrogate key when SurrogateKeyType is not Sequential.
		/// </summary>
		public int HashSurrogateKeyLength { get; set; } = 32;

		/// <summary>
		/// Off by default, unlike the other field flags.
		/// </summary>
		public bool AddRecordHashToSatellites { get; set; }

		public Domain RecordHashDomain { get; set; } = new Domain() { Name = "RecordHash", DataType = DataType.String, CoreDbType = CoreDbType.Text, Length = 32 };

		public string GetName(string originalName, DataModelEntityType entityType)
		{
			// Hub, link and satellite names get their addition as suffix or prefix: Customer as a
			// hub gives CustomerHub, or HubCustomer with prefix placement; other entity types keep
			// the name unchanged.
			var key = entityType switch
			{
				DataModelEntityType.DvHub => HubNameAddition,
				DataModelEntityType.DvLink => LinkNameAddition,
				DataModelEntityType.DvSatellite => SatelliteNameAddition,
				_ => null,
			};

			if (key != null)
			{
				if (NameAdditionPlacement == EntityNameAdditionPlacementType.Suffix)
				{
					return originalName + key;
				}
				else
				{
					return key + originalName;
				}
			}

			return originalName;
		}

		public string GetSurrogateKeyName(string actionName)
		{
			// Appends the suffix, so CustomerHub gets the key field CustomerHubKey by default.
			return actionName + SurrogateKeySuffix;
		}
	}
}
