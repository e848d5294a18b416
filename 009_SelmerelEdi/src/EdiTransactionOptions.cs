using System.Collections.Generic;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;
namespace Selmerel.Edi;
/// <summary>
/// Options for one transaction set, adding parse settings and the partner maps of its message.
/// </summary>
public class EdiTransactionOptions : EdiDocumentOptions
{
	public bool IsParseFully { get; set; }

	public bool ShowErrorCollection { get; set; }

	/// <summary>
	/// Set when the message and version were read from the source file itself.
	/// </summary>
	[XmlIgnore]
	public bool SourceFileInfoSet { get; set; }

	[XmlIgnore]
	public IFileContext FileContext { get; set; }

	/// <summary>
	/// Maps are looked up only when dialect, message version and message are all present. The
	/// lookup then uses the partner Version, not MessageVersion.
	/// </summary>
	private bool IsMessageInfoProvided => !string.IsNullOrEmpty(Dialect) && !string.IsNullOrEmpty(MessageVersion) && !string.IsNullOrEmpty(Message);

	public TransactionMap InboundTransactionMap => IsMessageInfoProvided ? Partner.GetInboundMap(Message, Version) : null;

	public TransactionMap OutboundTransactionMap => IsMessageInfoProvided ? Partner.GetOutboundMap(Message, Version) : null;

	/// <summary>
	/// Yields every base message first, then adds one for a missing transaction set even when base
	/// checks failed.
	/// </summary>
	public override IEnumerable<VerificationMessage> Verify(string name)
	{
		foreach (VerificationMessage item in base.Verify(name))
		{
			yield return item;
		}
		if (string.IsNullOrWhiteSpace(Message))
		{
			yield return new VerificationMessage(Localizable.Messages.TransactionSetNotSpecified.Text, name);
		}
	}
}
