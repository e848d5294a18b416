/*
 * Serializable options for one EDI document, centred on a partner. The first read of Partner loads
 * it from PartnerFilePath, or creates an empty one when no path is set. Version, Dialect and
 * CustomRepositoryPath are computed from that partner and marked XmlIgnore, so only the path and
 * plain flags are stored. CreateRWOptions turns these options into EdiReaderWriterOptions, and
 * Verify checks the partner file and its dialect step by step.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;
namespace Selmerel.Edi;
public class EdiDocumentOptions
{
	/// <summary>
	/// Reading this, Dialect or CustomRepositoryPath goes through Partner, so the first such read
	/// may load the partner file.
	/// </summary>
	[XmlIgnore]
	public string Version => Partner?.DialectSetting.Version;

	[XmlIgnore]
	public SharedResourceFilePath CustomRepositoryPath => Partner != null ? new SharedResourceFilePath(Partner.CustomRepositoryPath) : null;

	public SharedResourceFilePath PartnerFilePath { get; set; } = new SharedResourceFilePath();

	/// <summary>
	/// This is the name of the partner's EdiDialectType; it does not depend on the EdiDialectType
	/// property below.
	/// </summary>
	[XmlIgnore]
	public string Dialect => Partner?.EdiDialectType.ToString();

	public string TestIndicator { get; set; }

	public string Message { get; set; }

	public string MessageVersion { get; set; }

	public EdiRepositoryType RepositoryType { get; set; }

	/// <summary>
	/// When set, the message version is the partner's; otherwise MessageVersion is used.
	/// </summary>
	public bool UsePartnerProfile { get; set; }

	/// <summary>
	/// True when no partner file is named, so Partner is a new default EdiPartner.
	/// </summary>
	public bool IsPartnerDefault => string.IsNullOrWhiteSpace(PartnerFilePath?.UncPath);

	public EdiDialects EdiDialectType { get; set; }

	public bool PrettyPrint { get; set; }

	public bool OmitBOM { get; set; }

	public bool SingleTransactionPerFunctionalGroup { get; set; }

	private IEdiDialectProvider _DialectProvider;

	/// <summary>
	/// Created lazily on first use and then cached, so a later change of partner or dialect does
	/// not replace it, unless it is set back to null. Stays null while no dialect is known.
	/// </summary>
	[XmlIgnore]
	public IEdiDialectProvider DialectProvider
	{
		get
		{
			// Reading Dialect here may trigger the partner load. While no dialect is known, the
			// getter returns null and tries again on the next read.
			if (_DialectProvider == null && !string.IsNullOrWhiteSpace(Dialect))
			{
				_DialectProvider = EdiDialectProvider.Create(Dialect);
			}
			return _DialectProvider;
		}
		set => _DialectProvider = value;
	}

	private EdiPartner _Partner;

	[XmlIgnore]
	public EdiPartner Partner
	{
		get
		{
			// Setting Partner to null makes the next read call GetPartner again.
			return _Partner ?? (_Partner = GetPartner());
		}
		set
		{
			_Partner = value;
		}
	}

	private EdiPartner GetPartner()
	{
		if (!string.IsNullOrWhiteSpace(PartnerFilePath.UncPath))
		{
			return EdiPartner.Load(PartnerFilePath.UncPath);
		}
		return new EdiPartner();
	}

	public EdiReaderWriterOptions CreateRWOptions()
	{
		// The constructor already copies fields and calls Partner.SetOptions. The partner is then
		// applied once more, and PrettyPrint is written last so this option's value wins.
		EdiReaderWriterOptions ediReaderWriterOptions = new EdiReaderWriterOptions(this);
		Partner?.SetOptions(ediReaderWriterOptions);
		ediReaderWriterOptions.PrettyPrint = PrettyPrint;
		return ediReaderWriterOptions;
	}

	private void LoadPartner()
	{
		// Replaces any cached or assigned partner, so Verify rereads the file each time it runs.
		_Partner = EdiPartner.Load(PartnerFilePath.UncPath);
	}

	public virtual IEnumerable<VerificationMessage> Verify(string name)
	{
		List<VerificationMessage> list = new List<VerificationMessage>();
		// Each failed check adds one message and returns at once, so at most one message comes
		// back.
		if (string.IsNullOrEmpty(PartnerFilePath?.UncPath))
		{
			list.Add(new VerificationMessage(Localizable.Messages.EDIPartnerFileIsNotProvided.Text));
			return list.ToArray();
		}
		if (!FilePath.FileExists(PartnerFilePath.UncPath))
		{
			list.Add(new VerificationMessage(string.Format(Localizable.Messages.EDIPartnerFileP0DoesNotExist.Text, PartnerFilePath.UncPath)));
			return list.ToArray();
		}
		try
		{
			LoadPartner();
		}
		catch (Exception ex)
		{
			list.Add(new VerificationMessage(string.Format(Localizable.Messages.CannotLoadEDIPartnerInformation_P0.Text, ex.Message)));
			return list.ToArray();
		}
		if (string.IsNullOrWhiteSpace(Dialect))
		{
			list.Add(new VerificationMessage(Localizable.Messages.EDIDialectIsNotSpecified.Text, name));
			return list.ToArray();
		}
		if (!Enum.TryParse<EdiDialects>(Dialect, out var _))
		{
			list.Add(new VerificationMessage(string.Format(Localizable.Messages.SpecifiedDialectP0IsNotSupported.Text, Dialect)));
		}
		return list.ToArray();
	}
}
