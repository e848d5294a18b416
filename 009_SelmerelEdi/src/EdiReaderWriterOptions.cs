/*
 * Working settings for an EDI reader or writer: separators inherited from EdiSeparators, plus
 * dialect, partner, encoding, validation and formatting values. Instances are built from a
 * document's options, from a bare dialect name, or as a copy of another instance. Encoding is
 * resolved from EncodingName on each read, and EncodingAdjustedForBOM adapts it to OmitBOM.
 */
using System;
using System.Collections.Concurrent;
using System.Text;
using System.Xml.Serialization;
namespace Selmerel.Edi;
public class EdiReaderWriterOptions : EdiSeparators
{
	[XmlIgnore]
	public readonly ConcurrentDictionary<string, EdiMessage> Messages = new ConcurrentDictionary<string, EdiMessage>();

	public string Dialect { get; set; }

	public string CustomDateFormat;

	public string CustomRepositoryPath;

	public string CustomTimeFormat;

	public IEdiDialectProvider DialectProvider;

	public string EncodingName;

	public readonly EdiDocumentOptions DocumentOptions;

	public bool OmitBOM;

	public EdiPartner Partner;

	public bool PrettyPrint;

	public string TestIndicator;

	public string Version;

	/// <summary>
	/// The copy constructor shares this instance instead of cloning it, so flags changed through
	/// one copy show in the other.
	/// </summary>
	public EdiValidationSettings Validation = new EdiValidationSettings();

	public bool SingleTransactionPerFunctionalGroup { get; set; }

	public bool IsParseFully;

	/// <summary>
	/// Copies the separators and most fields. Dialect, DocumentOptions and the two flags declared
	/// after Persister stay unset, and Messages starts empty.
	/// </summary>
	public EdiReaderWriterOptions(EdiReaderWriterOptions source) : base(source)
	{
		CustomDateFormat = source.CustomDateFormat;
		CustomRepositoryPath = source.CustomRepositoryPath;
		CustomTimeFormat = source.CustomTimeFormat;
		DialectProvider = source.DialectProvider;
		EncodingName = source.EncodingName;
		Partner = source.Partner;
		PrettyPrint = source.PrettyPrint;
		TestIndicator = source.TestIndicator;
		Validation = source.Validation;
		Version = source.Version;
		OmitBOM = source.OmitBOM;
		SingleTransactionPerFunctionalGroup = source.SingleTransactionPerFunctionalGroup;
		IsParseFully = source.IsParseFully;
	}

	public EdiReaderWriterOptions(EdiDocumentOptions options)
	{
		Dialect = options.Dialect;
		Partner = options.Partner;
		TestIndicator = options.TestIndicator;
		PrettyPrint = options.PrettyPrint;
		OmitBOM = options.OmitBOM;
		SingleTransactionPerFunctionalGroup = options.SingleTransactionPerFunctionalGroup;
		// Only EdiTransactionOptions carries IsParseFully; other option types give false.
		IsParseFully = (options as EdiTransactionOptions)?.IsParseFully ?? false;
		// Dialect is set above so the provider created from this instance can see it.
		DialectProvider = EdiDialectProvider.Create(this);
		DocumentOptions = options;
		Version = options.Version;
		// Runs last so partner settings overwrite the values copied above; Partner must not be
		// null here.
		Partner.SetOptions(this);
	}

	public EdiReaderWriterOptions(string dialect)
	{
		Dialect = dialect;
		DialectProvider = EdiDialectProvider.Create(this);
	}

	public Encoding Encoding
	{
		get
		{
			return EncodingName == null ? null : Encoding.GetEncoding(EncodingName);
		}
	}

	public Encoding EncodingAdjustedForBOM => GetEncoding();

	public EdiPersister Persister => Partner.Persister;

	public bool AddAcceptedTransactionsInFunctionalAcknowledgement { get; set; }

	public bool SkipFirstSegmentSeparatorWhenWriting { get; set; }

	private Encoding GetEncoding()
	{
		if (Encoding == null)
		{
			return null;
		}
		Encoding encoding = Encoding;
		// Without OmitBOM, every encoding except UTF-8 is returned as is.
		if (!OmitBOM && encoding.CodePage != 65001)
		{
			return encoding;
		}
		switch (encoding.CodePage)
		{
		case 65001:
			// UTF-8 is rebuilt so a BOM is emitted only when OmitBOM is false; for example,
			// "utf-8" with OmitBOM false gives UTF8Encoding(true). The UTF-16 and UTF-32 cases
			// below switch to BOM-less forms.
			return new UTF8Encoding(!OmitBOM);
		case 1200:
			return new UnicodeEncoding(bigEndian: false, byteOrderMark: false);
		case 1201:
			return new UnicodeEncoding(bigEndian: true, byteOrderMark: false);
		case 12000:
			return new UTF32Encoding(bigEndian: false, byteOrderMark: false);
		case 12001:
			return new UTF32Encoding(bigEndian: true, byteOrderMark: false);
		default:
			return encoding;
		}
	}
}
