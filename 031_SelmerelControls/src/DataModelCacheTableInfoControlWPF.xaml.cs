/*
 * Edits the name and schema of the table info held by a VirtualDataModelEntityInfo through two
 * text boxes. Assigning a non-null CurrentInstance loads its values through RefreshView. Each
 * change in either box then writes straight back to CurrentInstance.TableInfo, so an instance must
 * be set before the boxes change.
 */
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.Controls;

public partial class DataModelCacheTableInfoControlWPF : BaseDataFlowItemEditorControlWPF
{
	private Transfer.VirtualDataModelEntityInfo _CurrentInstance;

	public Transfer.VirtualDataModelEntityInfo CurrentInstance
	{
		get
		{
			return _CurrentInstance;
		}
		set
		{
			// Assigning null stores it but skips the refresh, so the boxes keep showing the
			// previous values.
			_CurrentInstance = value;
			if (value != null)
			{
				RefreshView();
			}
		}
	}

	public DataModelCacheTableInfoControlWPF()
	{
		InitializeComponent();
		textBoxName.TextChanged += TextBoxName_TextChanged;
		textBoxSchema.TextChanged += TextBoxSchema_TextChanged;
	}

	private void TextBoxSchema_TextChanged(object sender, System.EventArgs e)
	{
		CurrentInstance.TableInfo.Schema = textBoxSchema.Text;
	}

	private void TextBoxName_TextChanged(object sender, System.EventArgs e)
	{
		CurrentInstance.TableInfo.Name = textBoxName.Text;
	}

	protected override void RefreshView()
	{
		base.RefreshView();
		// The text handlers don't consult this flag, so the values loaded here are written back to
		// TableInfo unchanged.
		_ModifiedByRefresh = true;
		RefreshControls();
		_ModifiedByRefresh = false;
	}

	private void RefreshControls()
	{
		textBoxName.Text = CurrentInstance.TableInfo.Name;
		textBoxSchema.Text = CurrentInstance.TableInfo.Schema;
	}

	protected override void LocalizeStrings()
	{
		base.LocalizeStrings();
		groupBox1.Header = Localizable.Controls.TableInfo;
		label3.Content = Localizable.Controls.BaseConnectionControl_labelSchema_Text;
		label1.Content = Localizable.Controls.CdcTableCdcEditor_tableInfoControl_CreateReplaceTableText;
	}
}
