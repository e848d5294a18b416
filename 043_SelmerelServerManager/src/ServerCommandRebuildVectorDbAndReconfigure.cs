/*
 * Rebuilds the vector database in one guarded sequence. It asks for the connection info, confirms
 * the reset, saves the info to the current server, creates the schema, then refreshes the template
 * embeddings. When every step succeeds, it flags the database as configured, reports the embedding
 * count and reinitializes the AI chat client. Any exception along the way stops the sequence and
 * is shown as an error.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Selmerel.Localization;
using Selmerel.ServerManager.Properties;
using Selmerel.DataContracts;
using Selmerel.TransferControls;

namespace Selmerel.ServerManager
{
	internal class ServerCommandRebuildVectorDbAndReconfigure : ServerCommandBuildVectorDb
	{
		public ServerCommandRebuildVectorDbAndReconfigure()
		{
			Descriptor = Localizable.Commands.ServerCommandRebuildAndReconfigureVectorRepo;
			ImageSource image = IconManager.GetImage(Localizable.Images.BuildCluster16, ImageMode.Reset);
			ToolbarImage = image;
			MenuImage = image;
			IsAsync = true;
		}

		public override bool Enabled
			=> base.Enabled && !IsServerDown() && !JaldaLinContext.IsCloudDeployment
			   && JaldaLinContext.IsUserLoggedIn && IsDbConfigured;

		public override bool PopupEnabled => Enabled;

		protected override async Task PerformAsync()
		{
			try
			{
				// A null result means the user cancelled the prompt, so nothing has been sent to
				// the server yet.
				var vectorDbInfo = GetDbInfo();
				if (vectorDbInfo is null)
					return;

				var result = InfoBoxWPF.ShowYesNo(Localizable.Messages.ThisactionwillresetthevectordatabaseifitalreadyexistsDoyouwishtocontinue.Text);
				if (result != MessageBoxResult.Yes)
					return;

				// The configuration is saved before the schema is created. A failed save therefore
				// stops the run before any schema or embedding work.
				var success = await JaldaLinContext.Client.Servers.CurrentAsync.SaveVectorDatabaseInfoAsync(vectorDbInfo);
				if (!success)
				{
					InfoBoxWPF.ShowWarning("Failed to save vector database configuration.");
					return;
				}

				
				await JaldaLinContext.Client.Servers.CurrentAsync.CreateVectorDbSchemaAsync(vectorDbInfo);
				var result1 = 
					await JaldaLinContext.Client.Servers.CurrentAsync.UpdateTemplateEmbeddingsAsync(vectorDbInfo);

				// The flag is set only after both the schema and embedding calls return. A throw
				// in either leaves it unchanged.
				IsVectorDbConfigured = true;
				
				
				InfoBoxWPF.Show($"Vector database has been rebuilt and reconfigured successfully. Updated {result1} template embeddings.");

				// The chat client is reinitialized last, after the user has seen the success
				// message.
				await IdeManager.Instance.AiClient.ChatClient.InitializeAsync();
			}
			catch (Exception e)
			{
				InfoBoxWPF.ShowError(e);
			}
		}
	}
}
