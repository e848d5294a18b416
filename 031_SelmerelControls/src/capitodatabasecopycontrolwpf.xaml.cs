/*
 * Binds a workflow step that copies JSON data into a database to its editor controls: a source
 * JSON file picker, a target model file picker and an embedded API connection editor. Setting
 * Action stores the step, hands it to the connection editor and repaints the pickers from the
 * step's mapping context. Later picker edits write back into that mapping context, and the
 * _refreshing flag keeps the repaint from being taken for an edit.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using System;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Controls;

public partial class CapiToDatabaseCopyControlWPF
{
	private bool _refreshing;
	private WorkflowItemDataJsonToDatabaseCopy itemData => (WorkflowItemDataJsonToDatabaseCopy)Action;

	public override IFlowItemData Action
	{
		get => base.Action;
		set
		{
			// A value of any other type is ignored, so the step already being edited stays in
			// place.
			if (value is not WorkflowItemDataJsonToDatabaseCopy item) return;

			base.Action = item;
			ApiConnectionEditorWpf.Action = item;
			RefreshView();
		}
	}

	public CapiToDatabaseCopyControlWPF()
	{
		InitializeComponent();

		TargetModelFilePath.FileTypes = new[] { FileType.Model };
		SourceJsonFilePath.FileTypes = new[] { FileType.Json };

		TargetModelFilePath.FilePathChanged += TargetModelFilePath_FilePathChanged;
		SourceJsonFilePath.FilePathChanged += SourceJsonFilePath_FilePathChanged;
	}

	private void SourceJsonFilePath_FilePathChanged(object sender, EventArgs e)
	{
		// Skipped while RefreshView fills the pickers, so loading a step never rewrites its own
		// paths.
		if (_refreshing || itemData == null)
		{
			return;
		}

		itemData.MappingContext.MappingFilePath = SourceJsonFilePath.FilePath;
	}

	private void TargetModelFilePath_FilePathChanged(object sender, EventArgs e)
	{
		if (_refreshing || itemData == null)
		{
			return;
		}

		itemData.MappingContext.DataModelFilePath = TargetModelFilePath.FilePath;
	}

	protected override void RefreshView()
	{
		_refreshing = true;
		base.RefreshView();

		if (Action == null)
		{
			_refreshing = false;
			return;
		}

		SourceJsonFilePath.FilePath = itemData.MappingContext.MappingFilePath;
		// A missing model path is shown as an empty FilePath, while the mapping path is passed
		// through unchanged.
		TargetModelFilePath.FilePath = itemData.MappingContext.DataModelFilePath ?? new FilePath();

		_refreshing = false;
	}

	public RestApiConnectInfo GetApiConnectInfo() => ApiConnectionEditorWpf.GetApiConnectInfo();
}
