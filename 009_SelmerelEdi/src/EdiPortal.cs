/*
 * Holds a trading partner's settings and resolves transaction ids and versions to EDI message
 * definitions. It does this through transaction maps and a persister that is built on demand from
 * the dialect and the custom repository path. The same settings are copied into reader/writer
 * options and interchange or group headers. TransactionMap translates an external transaction to a
 * local one and checks that both exist in their repositories. Partners are loaded from XML files
 * through the cached persister.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using Selmerel.Core.Files;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Edi
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class EdiPartner : PersistableBase
	{
		public PartnerInfo PartnerInfo { get; set; } = new();

		[Browsable(false)]
		public DialectSetting DialectSetting { get; set; } = new X12Settings();

		[Browsable(false)]
		public EdiSequenceObjects SequenceObjects { get; set; } = new();

		private string _CustomRepositoryPath;
		private EdiPersister _Persister;

		[Browsable(false)]
		public EdiPersister Persister => _Persister ??= new EdiPersister(EdiDialectType.ToString(), DialectSetting?.Version, CustomRepositoryPath, false);

		public string CustomRepositoryPath
		{
			get => _CustomRepositoryPath;
			set
			{
				_CustomRepositoryPath = value;
				// Clearing the persister makes the next access rebuild it with the new path.
				_Persister = null;
				RaiseCustomRepositoryPathChanged();
			}
		}

		public event EventHandler<EventArgs> CustomRepositoryPathChanged;

		private void RaiseCustomRepositoryPathChanged()
		{
			// Handlers receive null instead of an EventArgs instance.
			CustomRepositoryPathChanged?.Invoke(this, null);
		}

		/// <summary>
		/// This is set when the partner is read from disk. The cache compares its timestamps
		/// against the file to decide whether to reread it.
		/// </summary>
		internal FSItem FileInfoWhenLoaded;

		[Browsable(false)]
		public EdiDialects EdiDialectType { get; set; }

		/// <summary>
		/// Looks in the given repository, the system one by default, first; the custom repository is
		/// tried only when a custom path is set.
		/// </summary>
		public EdiMessage GetInboundMessageForLocalId(string txnId, string version, EdiRepositoryType repositoryType = EdiRepositoryType.System)
		{
			if (Persister.MessageExists(txnId, version, repositoryType))
				return Persister.LoadMessage(txnId, version, repositoryType, false);

			// The message was not in the requested repository. With a custom path set, the Custom
			// repository is tried without checking existence first. Otherwise the result is null.
			if (!string.IsNullOrEmpty(CustomRepositoryPath))
				return Persister.LoadMessage(txnId, version, EdiRepositoryType.Custom, false);

			return null;
		}

		public EdiMessage GetOutboundMessageForExternalId(string txnId, string version, EdiRepositoryType repositoryType = EdiRepositoryType.System)
		{
			return Persister.LoadMessage(txnId, version, repositoryType, false);
		}

		public TransactionMap GetInboundMap(string txnId, string version)
		{
			// The first matching inbound map wins. Ids match on the part before any underscore,
			// and versions match ignoring surrounding zeros. A blank version on either side
			// matches any version. For example, "850" with "4010" matches a map for "850_A" with
			// "004010".
			return DialectSetting.InboundTransactions.FirstOrDefault(transactionMap => EdiTransactionComparer.AreTransactionsEqual(txnId, transactionMap.ExtTxnId)
			                                                                           && (string.IsNullOrWhiteSpace(version) ||
			                                                                               string.IsNullOrWhiteSpace(transactionMap.ExtTxnVersion) ||
			                                                                               EdiTransactionComparer.AreVersionsEqual(version, transactionMap.ExtTxnVersion)));
		}

		public TransactionMap GetOutboundMap(string txnId, string version)
		{
			// Unlike the inbound lookup, ids and versions here must be exactly equal strings,
			// though a blank version on either side still matches.
			return DialectSetting.OutboundTransactions.FirstOrDefault(transactionMap => transactionMap.ExtTxnId == txnId
			                                                                            && (string.IsNullOrWhiteSpace(version) ||
			                                                                                string.IsNullOrWhiteSpace(transactionMap.ExtTxnVersion) ||
			                                                                                transactionMap.ExtTxnVersion == version));
		}

		public EdiMessage GetInboundMessageForIncomingId(string txnId, string version, EdiRepositoryType repositoryType = EdiRepositoryType.System)
		{
			// With no inbound map, the incoming id is loaded directly from the given repository.
			var map = GetInboundMap(txnId, version);

			if (map == null)
			{
				return GetInboundMessage(txnId, version, repositoryType);
			}

			// A map redirects the load to its local id, version and repository. These become the
			// external values and System when UseExternalTransaction is set.
			return Persister.LoadMessage(map.GetLocalTxnId(), map.GetLocalVersion(), map.GetLocalEdiRepositoryType(), false);
		}

		public EdiMessage GetOutboundMessage(string txnId, string version, EdiRepositoryType repositoryType = EdiRepositoryType.System)
		{
			return Persister.LoadMessage(txnId, version, repositoryType, false);
		}

		public EdiMessage GetInboundMessage(string txnId, string version, EdiRepositoryType repositoryType = EdiRepositoryType.System)
		{
			// Only a null version falls back to the dialect's version; an empty string is passed
			// through unchanged.
			return Persister.LoadMessage(txnId, version ?? DialectSetting.Version, repositoryType, false);
		}

		public List<TransactionMap> GetAllTransactionMaps()
		{
			var allMaps = new List<TransactionMap>();
			// The result lists inbound maps first, then outbound maps, in a new list that callers
			// can change without affecting the settings.
			allMaps.AddRange(DialectSetting.InboundTransactions);
			allMaps.AddRange(DialectSetting.OutboundTransactions);

			return allMaps;
		}

		internal void ApplyFormatting(EdiSegmentRef segmentRef, CDataObject segment)
		{
			DialectSetting.ApplyFormatting(segmentRef, segment);
		}

		public void SetOptions(EdiReaderWriterOptions options)
		{
			// Dialect settings are applied first, so partner date and time formats can override
			// them. Dialect, repository path and partner are assigned last.
			DialectSetting.SetOptions(options);
			PartnerInfo.SetOptions(options);
			options.Dialect               = EdiDialectType.ToString();
			options.CustomRepositoryPath  = CustomRepositoryPath;
			options.Partner               = this;
		}

		public void SetInterchangeOptions(CDataObject obj,EdiReaderWriterOptions options, string controlNumber)
		{
			// With no dialect settings, no header fields are written.
			DialectSetting?.SetInterchangeHeader(obj, options, controlNumber);
		}

		public void SetFunctionalGroupHeader(EdiReaderWriterOptions options,string transaction, CDataObject obj, CDataObject interchangeHeader, string controlNumber)
		{
			DialectSetting?.SetFunctionalGroupHeader(transaction, obj,controlNumber);
		}

		public void Verify(VerificationContext context)
		{
			DialectSetting.Verify(context, this);
		}


		public static EdiPartner Load(string filePath)
		{
			// A missing or empty path, or a file that does not exist, gives null rather than an
			// exception.
			if (string.IsNullOrEmpty(filePath))
				return null;

			if (!FilePath.FileExists(filePath, null)) return null;

			try
			{
				return new EdiPartnerPersister().Load(filePath);
			}
			catch (Exception ex)
			{
				// Any load or parse failure is rethrown with a localized prefix. The original
				// exception is kept as the inner exception.
				throw new CPException(Localizable.Messages.ErrorLoadingEDIPartnerFile.Text + ex.Message, ex);
			}
		}
	}

	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class EdiSequenceObjects
	{
        public string InterchangeControlNumber { get; set; }

        public string FunctionalGroupControlNumebr { get; set; }

        public string TransactionSetControlNumber { get; set; }

        public DatabaseInfo DbInfo = new();
	}

	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class PartnerInfo
	{
		public string PartnerName { get; set; }

        public string CustomDateFormat { get; set; }
        public string CustomTimeFormat { get; set; }

        public bool PreserveDateTime { get; set; }

		public void SetOptions(EdiReaderWriterOptions options)
		{
			// Blank formats leave whatever the options already hold.
			if (!string.IsNullOrWhiteSpace(CustomDateFormat))
			{
				options.CustomDateFormat = CustomDateFormat;
			}

			if (!string.IsNullOrWhiteSpace(CustomTimeFormat))
			{
				options.CustomTimeFormat = CustomTimeFormat;
			}
		}

		public override string ToString()
		{
			// An empty string is returned instead of the type name.
			return "";
		}
	}

	public class EdiPartnerCommunicationSettings
	{
	}

	public class TransactionMap
	{
		public string ExtTxnId { get; set; }
		public string ExtTxnVersion { get; set; }
		public string ExtTxnDescription { get; set; }
		public string LocalTxnId { get; set; }
		public string LocalTxnVersion { get; set; }
		public string LocalTxnDescription { get; set; }
		/// <summary>
		/// When true, each local getter returns the external value, and the repository is always
		/// System.
		/// </summary>
		public bool UseExternalTransaction = false;
		public EdiRepositoryType LocalEdiRepositoryType { get; set; }

		public string GetLocalTxnId()
		{
			// For example, with LocalTxnId "ORD" and ExtTxnId "850", this returns "ORD" by default
			// and "850" when UseExternalTransaction is true.
			return !UseExternalTransaction ? LocalTxnId : ExtTxnId;
		}

		public string GetLocalVersion()
		{
			return !UseExternalTransaction ? LocalTxnVersion : ExtTxnVersion;
		}

		public string GetLocalTxnDescription()
		{
			return !UseExternalTransaction ? LocalTxnDescription : ExtTxnDescription;
		}

		public EdiRepositoryType GetLocalEdiRepositoryType()
		{
			return !UseExternalTransaction ? LocalEdiRepositoryType : EdiRepositoryType.System;
		}

		public void Verify(VerificationContext context, EdiPartner partner)
		{
			// Checking stops at the first missing id. Only when both ids are present are the
			// repositories queried.
			if (string.IsNullOrWhiteSpace(ExtTxnId))
			{
				context.AddMessage(Localizable.Messages.TransactionIsMustBeSpecifiedInTransactionMap.Text);
				return;
			}

			if (string.IsNullOrWhiteSpace(GetLocalTxnId()))
			{
				context.AddMessage(Localizable.Messages.LocalTransactionIdMustBeSpecifiedInTransactionMap.Text);
				return;
			}

			try
			{
				// Options are filled from the partner, so the existence checks use that partner's
				// dialect and custom repository path.
				var options = new EdiReaderWriterOptions(partner.EdiDialectType.ToString());
				partner.SetOptions(options);

				if(!options.Persister.MessageExists(GetLocalTxnId(), GetLocalVersion(), GetLocalEdiRepositoryType()))
					context.AddMessage(Localizable.Messages.LocalTransactionIdP0DoesNotExistInP1Repository.Text, LocalTxnId, LocalEdiRepositoryType); 

				// The external transaction is always checked against the System repository.
				if (!options.Persister.MessageExists(ExtTxnId, ExtTxnVersion, EdiRepositoryType.System))
					context.AddMessage(Localizable.Messages.TransactionIdP0DoesNotExistInSystemRepository.Text, ExtTxnId);
			}
			catch (Exception e)
			{
				// Any failure while building options or querying is recorded as a verification
				// message instead of being thrown.
				context.AddMessage(Localizable.Messages.ErrorConnectingToRepository_P0.Text, e.Message);
			}
		}
	}
}
