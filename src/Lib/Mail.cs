/*
 * Sends one plain-text mail over SMTP with SSL, using the server and credentials given at
 * creation. The user name is also the sender address. Every exception from sending is caught, so a
 * failed send returns like a successful one.
 */
using System.Net;
using System.Net.Mail;

namespace Lib {
	public class Mail {
		public SmtpServerInfo SmtpServer;
		public CredentialInfo Credential;
		public class SmtpServerInfo {
			public string Smtp;
			public string Host;
			public int Port;
		}

		public class CredentialInfo {
			public string UserName;
			public string Password;
		}

		/// <summary>
		/// Both arguments default to null, but Send reads both, so they must be set before Send is
		/// called.
		/// </summary>
		public static Mail CreateClient(SmtpServerInfo smtpServer = null, CredentialInfo credential = null) {
			var client = new Mail();
			client.SmtpServer = smtpServer;
			client.Credential = credential;
			return client;
		}

		public void Send(string subject, string mailBody, string to) {
			var message = new MailMessage();
			message.From = new MailAddress(Credential.UserName);
			message.To.Add(to);
			message.Subject = subject;
			message.Body = mailBody;

			var client = new SmtpClient(SmtpServer.Smtp);
			// This overrides the host passed to the constructor, so SmtpServer.Host decides where
			// mail goes.
			client.Host = SmtpServer.Host;
			client.Port = SmtpServer.Port;

			client.Credentials = new NetworkCredential(Credential.UserName, Credential.Password);
			client.EnableSsl = true;
			try {
				client.Send(message);
			} catch(System.Exception)
			{
			}
		}



	}
}
