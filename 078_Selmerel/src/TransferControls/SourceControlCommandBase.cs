/*
 * Base for source control explorer commands. It exposes the controller's provider, and shows and
 * enables commands only when a provider and a selected explorer item both exist.
 */
using Selmerel.Core.Versioning;

namespace Selmerel.TransferControls
{
	internal abstract class SourceControlCommandBase : SourceControlExplorerCommandBase
	{
		public override bool Enabled
		{
			get
			{
				return PopupEnabled;
			}
		}

		public override bool PopupEnabled
		{
			get
			{
				return Provider != null && CurrentItem != null;
			}
		}
		
		protected IVcProvider Provider 
		{
			get 
			{
				return Controller.VcProvider;
			}
		}
	}
}
