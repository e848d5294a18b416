/*
 * Wizard page that lists the indices a vector database server reports, lets the user pick one, and
 * writes the pick, the top-K count and the metadata flag into the lookup item's reader options.
 * RefreshView refills the index list from Server and pushes the stored options into the controls.
 * The event handlers write control changes back into ReaderOptions. CanMoveNext lets the wizard
 * advance only when an index name is set and the index dimension equals the embedding model
 * dimension, and only then asks the item to build its layout.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.BaseControls
{
	/// <summary>
	/// Interaction logic for a page in a wizard that allows the user to pick a search index from a
	/// vector database
	/// </summary>
	public partial class VectorDbPickIndexWPF
	{
		/// <summary>
		/// Re-read from Action on every access; the members below dereference it unchecked, so
		/// Action is expected to be a DataflowItemDataVectorDbLookup.
		/// </summary>
		private DataflowItemDataVectorDbLookup _currentInstance => Action as DataflowItemDataVectorDbLookup;
		private VectorDbReaderOptions ReaderOptions => _currentInstance.ReaderOptions;
		private string PreviousIndex = string.Empty;

		public VectorDbPickIndexWPF()
		{
			InitializeComponent();
			selmerelNumericUpDownFilterDoc.ValueChanged += SelmerelNumericUpDownFilterDoc_ValueChanged;
			comboBoxPickIndex.SelectionChanged += ComboBoxPickIndex_SelectedIndexChanged;
			selmerelCheckBoxIncludeMetadata.Checked += SelmerelCheckBoxIncludeMetadataOnCheckedChanged;
			selmerelCheckBoxIncludeMetadata.Unchecked += SelmerelCheckBoxIncludeMetadataOnCheckedChanged;
		}

		public bool CanMoveNext
		{
			get
			{
				// Short-circuit order: the dimension check runs only once an index name exists, so
				// the user sees at most one message per attempt.
				if (!IsIndexSelected() || !AreDimensionsSame())
				{
					return false;
				}
				// Building the layout is a side effect of reading this getter, and it happens only
				// after both checks pass.
				_currentInstance?.CreateLayout();

				
				return true;
			}
		}

		protected override void RefreshView()
		{
			base.RefreshView();

			// The list is refilled before Text is set so the saved index name can match an item in
			// the fresh list.
			FillIndices();
			comboBoxPickIndex.Text = ReaderOptions.VectorDbIndex?.Name;

			// Stored options drive the controls here; the resulting change events write the same
			// values back.
			selmerelNumericUpDownFilterDoc.Value = ReaderOptions.TopKDocuments;
			selmerelCheckBoxIncludeMetadata.IsChecked = ReaderOptions.IncludeMetadataInResponse;
		}

		private bool IsIndexSelected()
		{
			if (string.IsNullOrEmpty(_currentInstance.ReaderOptions.VectorDbInfo.IndexName))
			{
				InfoBoxWPF.ShowMessage(Localizable.Messages.PleaseSelectAnIndex.Text);
				return false;
			}
			
			return true;
		}

		public bool AreDimensionsSame()
		{
			var databaseIndexDimension = _currentInstance.ReaderOptions.VectorDbIndex.Dimension;
				
			var embeddingModelDimension = _currentInstance.ReaderOptions.VectorEmbdInfo.EmbeddingModelDimension;

			// Example: index 1536 and model 1536 passes; index 1536 and model 3072 shows the
			// message with the model dimension first and the index dimension second.
			if (databaseIndexDimension == embeddingModelDimension)
			{
				return true;
			}

			InfoBoxWPF.ShowMessage(string.Format(Localizable.Messages.EmbeddingModelDimensionAndVectorDbIndexDimensionDoesNotMatch.Text, embeddingModelDimension, databaseIndexDimension));
			
			return false;
		}

		private void SelmerelNumericUpDownFilterDoc_ValueChanged(object sender, EventArgs e)
		{
			// An empty value or one below 1 is ignored, so TopKDocuments keeps its last accepted
			// value; for example 0 changes nothing and 5 stores 5.
			if (!selmerelNumericUpDownFilterDoc.Value.HasValue || selmerelNumericUpDownFilterDoc.Value < 1)
			{
				return;
			}

			ReaderOptions.TopKDocuments = (int)selmerelNumericUpDownFilterDoc.Value;
		}

		private void ComboBoxPickIndex_SelectedIndexChanged(object sender, EventArgs e)
		{
			// A value of -1 also occurs when Items.Clear in FillIndices drops the selection, so
			// refilling the list leaves the stored index name untouched.
			if (comboBoxPickIndex.SelectedIndex == -1)
			{
				return;
			}

			_currentInstance.ReaderOptions.VectorDbInfo.IndexName = comboBoxPickIndex.SelectedItem.ToString();
			// Runs after the name is stored because DescribeIndex receives VectorDbInfo, which now
			// carries the new name.
			SetVectorIndexProperties();
		}

		private void SetVectorIndexProperties()
		{
			// The returned description supplies the site URL used for authentication and the
			// dimension that AreDimensionsSame compares.
			ReaderOptions.VectorDbIndex = Server?.DescribeIndex(ReaderOptions.VectorDbInfo);
			ReaderOptions.VectorDbInfo.VectorDbAuthentication.SiteUrl = ReaderOptions.VectorDbIndex.SiteUrl;
			ReaderOptions.VectorDimension = ReaderOptions.VectorDbIndex.Dimension;
		}

		private void FillIndices()
		{
			try
			{
				List<string> indices = Server?.GetIndices(ReaderOptions.VectorDbInfo);
				// The old items are cleared only after GetIndices returns, so a failing call keeps
				// them and shows the error instead of throwing.
				comboBoxPickIndex.Items.Clear();
				foreach (var index in indices)
				{
					comboBoxPickIndex.Items.Add(index);
				}
			}
			catch (Exception e)
			{
				InfoBoxWPF.ShowError(e, e.Message);
			}
		}

		private void SelmerelCheckBoxIncludeMetadataOnCheckedChanged(object sender, EventArgs e)
		{
			// Shared by the Checked and Unchecked events.
			ReaderOptions.IncludeMetadataInResponse = (bool)selmerelCheckBoxIncludeMetadata.IsChecked;
		}
	}
}
