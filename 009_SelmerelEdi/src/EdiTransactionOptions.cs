using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Localization;
namespace Selmerel.Edi;
/// <summary>
/// Options for one transaction set, adding the message identity used to look up partner maps.
/// </summary>
public class EdiTransactionOptions : EdiDocumentOptions
{
	public string Message { get; set; }

	public string MessageVersion { get; set; }

	public EdiRepositoryType RepositoryType { get; set; }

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
