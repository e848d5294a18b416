using Selmerel.Core;

namespace Selmerel.DataTransfer.REST
{
	/// <summary>
	/// A flow step that sends an EDI file to a partner over AS2: the file, the partner's server and
	/// the certificates that sign and encrypt the message. AS2ConnectInfo is built from it.
	/// </summary>
	public interface IFlowItemDataAS2Task : INamed
	{
		FilePath EDIFilePath { get; set; }

		FilePath PartnerCertificateFilePath { get; set; }

		FilePath SenderCertificateFilePath { get; set; }

		string SenderCertificatePassword { get; set; }

		string PartnerServerUrl { get; set; }

		string AS2From { get; set; }

		string AS2To { get; set; }
	}
}
