/*
 * Serializable data holder that pairs a mail setup with one recipient address, a subject and a
 * body.
 */
namespace Selmerel.Core 
{
	[System.Serializable]
	public class MailRequest
	{
		public MailSetup MailSetup { get; set; }
		public string ToAddress { get; set; }
		public string Subject { get; set; }
		public string MailBody { get; set; }
	}
}
