/*
 * Hosts the view for one LLM option; each refresh binds the current instance, cast to
 * AiLlmOptionViewModel, as data context.
 */
using System.Windows;
using Selmerel.BaseControls;
using Microsoft.Win32;

namespace Selmerel.TransferControls;

public partial class AiLlmOptionControl : BaseUserControlWPF
{
	public AiLlmOptionControl()
	{
		InitializeComponent();
	}

	private AiLlmOptionViewModel currentInstance => (AiLlmOptionViewModel)base.CurrentInstance;

	protected override void RefreshView()
	{
		base.RefreshView();
		base.DataContext = currentInstance;
	}
}
