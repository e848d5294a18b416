/*
 * Sends one HTML email through a mail sender built from the injected mail setup, after checking
 * that the setup is configured and the recipient address is valid. The send runs synchronously, so
 * the returned task is already complete.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Rebex.Mail;
using System;
using System.Threading.Tasks;
namespace Selmerel.ApiFramework.Services
{
	public class EmailSender : IEmailSender
	{
		private MailSetup _MailSetup;

		public EmailSender(MailSetup mailSetup)
		{
			_MailSetup = mailSetup;
		}

		public Task SendEmailAsync(string email, string subject, string text)
		{
			ThrowIfEmailSetupIsNotReady(email);
			var mailSender = new MailSender(_MailSetup);

			var message = new MailMessage()
			{
				From = _MailSetup.FromAddress,
				To = email,
				Subject = subject,
				BodyHtml = text
			};

			mailSender.Send(message);
			return Task.CompletedTask;
		}

		private void ThrowIfEmailSetupIsNotReady(string email)
		{
			// A null or unconfigured setup fails before the address is checked.
			if (_MailSetup == null || !_MailSetup.IsConfigured())
				throw new Exception(Messages.EmailSettingsNotFound.Text);

			if(!email.IsValidEmail())
				throw new Exception(string.Format(Messages.InvalidEmailAddresses_P0.Text,email));
		}
	}
}
