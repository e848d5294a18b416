/*
 * Caches the current server's client certificates and AS2 records, and maps a partner name (a
 * certificate Domain) to its certificate, AS2 record or AS2ID. Only GetAS2Partners and
 * GetSelectedDomainFromAS2 refresh the cache through Update. The synchronous lookups read whatever
 * the last refresh left, so until an async method has run they see the empty lists set by the
 * constructor. Partner lists always start with the placeholder entry.
 */
using System.Threading.Tasks;
using System.Linq;
using System.Collections.Generic;

namespace Selmerel.Core
{
	public class CertificateControlManager
	{
		private ClientCertificateList _certificates;
		private AS2CertificateList _as2Certificates;
		private List<string> _defaultCertificate;

		/// <summary>
		/// Replaces both caches from the current server, fetching certificates first and AS2
		/// records second.
		/// </summary>
		private async Task Update()
		{
			_certificates = await JaldaLinContext.Client.Servers.CurrentAsync.GetCertificates();
			_as2Certificates = await JaldaLinContext.Client.Servers.CurrentAsync.GetAS2Certificates();
		}

		public async Task<string[]> GetAS2Partners()
		{
			await Update();
			if (!_certificates.Any()) 
				return _defaultCertificate.ToArray();

			var partners = GetAS2PartnersFromCertificates();
			if (partners == null || !partners.Any()) 
				return _defaultCertificate.ToArray();

			return GetItems(partners);
		}

		private string[] GetAS2PartnersFromCertificates()
		{
			// Keeps each certificate that at least one AS2 record points at by Id, and returns its
			// Domain.
			return _certificates?.Where(c => _as2Certificates.Any(as2 => as2.ClientCertificateId == c.Id))
							  .Select(cert => cert.Domain).ToArray();
		}

		private string[] GetItems(string[] partners)
		{
			// XML round-trip copy, so AddRange does not grow the shared placeholder list.
			var items = _defaultCertificate.CloneObject();
			items.AddRange(partners);
			return items.ToArray();
		}

		public ClientCertificate GetClientForSelectedPartner(string partner)
		{
			return _certificates.FirstOrDefault(cert => cert.Domain == partner);
		}

		public AS2Certificate GetAS2CertificateForSelectedPartner(ClientCertificate client, string partner)
		{
			return _as2Certificates.FirstOrDefault(
				as2 => _certificates.Any(cert => cert.Domain == partner && cert.Id == as2.ClientCertificateId));
		}

		public async Task<string> GetSelectedDomainFromAS2(string partner)
		{
			await Update();
			// Pairs every certificate with every AS2 record, keeping pairs whose AS2ID equals
			// partner and whose record links to that certificate; a null partner yields null.
			return _certificates.SelectMany(cert => _as2Certificates, (cert, as2) => new { cert, as2 })
				.Where(a => partner != null && a.as2.AS2ID == partner && a.cert.Id == a.as2.ClientCertificateId)
				.Select(a => a.cert.Domain).FirstOrDefault();
		}

		public string GetAS2IDFromPartner(string partner)
		{
			return _as2Certificates?.FirstOrDefault(as2 =>
				_certificates != null && _certificates.Any(cert => cert.Domain == partner && cert.Id == as2.ClientCertificateId))?.AS2ID;
		}

		public CertificateControlManager()
		{
			_certificates = new ClientCertificateList();
			_as2Certificates = new AS2CertificateList();
			// Placeholder that leads every partner list.
			_defaultCertificate = ["<New Partner>"];
		}
	}
}
