/*
 * Sends one email per processed dataflow task over SMTP. A client is created once at
 * initialization, then replaced on every Process call by a newly connected one, and the old client
 * is disposed after the swap. When the item data asks for OAuth2, the token is refreshed before
 * connecting. On success the task's mapped data is reported as completed; any failure is raised as
 * an unhandled exception rather than rethrown.
 */
using System;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Rebex.Mail;
using Rebex.Net;


namespace Selmerel.Transfer.Workflow;

internal class SendMailSetProcessor : AsyncSetProcessorBase
{
	private readonly WorkflowItemDataSendEmail ItemData;

	private Rebex.Net.Smtp Client;

	public SendMailSetProcessor(DataflowRuntimeContext context, WorkflowItemDataSendEmail data) : base(data.Name)
	{
		ItemData = data;
		Context = context;
	}

	protected override void OnInitialize()
	{
		try
		{
			Client = SendEmail.CreateClient(ItemData);
		}
		catch (Exception ex)
		{
			throw new TransferException(ex.Message);
		}
	}

	public Smtp CreateAndConnectClient()
	{
		if (ItemData.OAuth2AuthenticatorInfo.UseOAuth2Authentication)
		{
			Task<Smtp> task = Task.Run(async () => await RefreshTokenAndCreateConnection());

			// Blocks until the token refresh and connection finish; a failure there comes out of
			// Wait as an AggregateException, which Process catches.
			task.Wait();

			return task.Result;
		}

		return ItemData.CreateSmtpConnection();
	}

	private async Task<Smtp> RefreshTokenAndCreateConnection()
	{
		await ItemData.RefreshToken();

		var client = await ItemData.CreateSmtpOAuth2Connection();
		return client;
	}

	public override void Process(IDataflowTask task)
	{
		try
		{
			var previousClient = Client;
			Client = CreateAndConnectClient();
			previousClient?.Dispose();

			var message = ItemData.CreateMessage();
			Client.Send(message);

			RaiseTaskCompleted(task.Mapped);
		}
		catch (Exception ex)
		{
			RaiseUnhandledException(ex);
		}
	}

	protected override void OnClose()
	{
		Client?.Dispose();
		base.OnClose();
	}
}
