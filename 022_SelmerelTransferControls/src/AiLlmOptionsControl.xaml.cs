/*
 * Hosts the view for a group of LLM options; each refresh binds the current instance, cast to
 * AiLlmOptionsControlViewModel, as data context.
 */
using System.Windows;
using Selmerel.BaseControls;
using Microsoft.Win32;

namespace Selmerel.TransferControls;

public partial class AiLlmOptionsControl : BaseUserControlWPF
{
	public AiLlmOptionsControl()
	{
		InitializeComponent();
	}

	private AiLlmOptionsControlViewModel currentInstance => (AiLlmOptionsControlViewModel)base.CurrentInstance;

	protected override void RefreshView()
	{
		base.RefreshView();
		base.DataContext = currentInstance;
	}
}
