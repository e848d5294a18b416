/*
 * Provides a dialog that edits a schema name through a text box, keeping the Schema property and
 * the box in step in both directions.
 */
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;

namespace Selmerel.TransferControls
{
	/// <summary>
	/// Interaction logic for FormChangeSchemaWpf.xaml
	/// </summary>
	public partial class FormChangeSchemaWpf : OKCancelDialogFormWPF
	{
		/// <summary>
		/// Set while RefreshView writes the text box, so the resulting TextChanged does not write
		/// back into Schema and refresh again.
		/// </summary>
		bool _Refreshing;

		string? _Schema;

		public FormChangeSchemaWpf()
		{
			InitializeComponent();

			RefreshView();
		}
		
		#region Properties

		public string? Schema
		{
			get => _Schema; 

			set
			{
				// Null is ignored, so the previous schema and text stay in place.
				if(value is null)
					return;

				_Schema = value;

				RefreshView();
			}
		}

		#endregion

		void textBoxSchema_TextChanged(object sender, TextChangedEventArgs e)
		{
			if(_Refreshing)
				 return;

			Schema = textBoxSchema.Text;
		}

		void RefreshView()
		{
			_Refreshing = true;

			textBoxSchema.Text = Schema;

			_Refreshing = false;
		}
	}
}
