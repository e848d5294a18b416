/*
 * Base for set pages; holds the target and any deleted target being restored.
 */
using Microsoft.Maui.Controls;

namespace JaldaLin
{
	public class BaseTargetPage : SelmerelPage
	{
		protected readonly ITarget _target;
		public ITarget DeletedTarget { get; set; }

		protected BaseTargetPage(ITarget target)
		{
			_target = target;
		}

		/// <summary>
		/// True for more than one position; solo (0) and sync (1) sets are not flow sets.
		/// </summary>
		protected bool IsFlow
		{
			get { return _target.SetSize > 1; }
		}
	}
}
