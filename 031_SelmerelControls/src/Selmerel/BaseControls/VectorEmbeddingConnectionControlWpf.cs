/*
 * Editor that lets the user choose an embedding provider, hosts that provider's settings control,
 * and validates and remembers the choice. The target object is read lazily from Action, or it can
 * be assigned, which triggers a refresh. Recently used settings are stored as XML under MruTagName
 * and offered in a combo box; picking one replaces the instance's VectorEmbeddingInfo. Choosing a
 * provider builds its child control into panelControl and raises ProviderSelected. CanMoveNext
 * copies info into the lookup's reader options, hands credential and connection checks to the
 * child control, then saves an MRU entry.
 */
using Selmerel.WindowsControls;
using System;
using System.Windows.Controls;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer;
using Selmerel.Core;

namespace Selmerel.BaseControls
{
	/// <summary>
	/// Interaction logic for a control that lets the user pick and configure a vector embedding provider
	/// </summary>
	public partial class VectorEmbeddingConnectionControlWpf
	{
		/// <summary>
		/// Cached after the first read, so later changes to Action are not picked up unless a new
		/// instance is assigned.
		/// </summary>
		private IHasVectorEmbeddingInfo _currentInstance;
		/// <summary>
		/// Null before any provider is chosen or after None; in that state VerifyCredentials and
		/// TestConnection both return true.
		/// </summary>
		public BaseDataFlowItemEditorControlWPF control;
		public string MruTagName = "VectorEmbeddingConnection";
		/// <summary>
		/// Copied into each provider control when it is created; changing it later does not affect
		/// a control that already exists.
		/// </summary>
		private bool _displayModernUi;

		public IHasVectorEmbeddingInfo currentInstance
		{
			get
			{
				if (_currentInstance == null)
				{
					_currentInstance = (IHasVectorEmbeddingInfo)Action;
				}

				return _currentInstance;
			}
			set
			{
				// Null assignments are ignored, so the getter falls back to Action only when no
				// instance was ever assigned.
				if (value == null) return;

				_currentInstance = value;
				RefreshView();
			}
		}

		public VectorEmbeddingConnectionControlWpf()
		{
			InitializeComponent();
			// Both lists are filled before the handlers are attached, so populating them triggers
			// no selection logic.
			FillRecentComboBox();
			FillProviderComboBox();
			comboBoxProvider.SelectionChanged += ComboBoxProvider_SelectedIndexChanged;
			comboBoxRecentlyUsed.SelectionChanged += comboBoxRecentlyUsed_SelectedIndexChanged;
		}

		public bool DisplayModernUi
		{
			get => _displayModernUi;
			set => _displayModernUi = value;
		}

		public void FillRecentComboBox()
		{
			comboBoxRecentlyUsed.Items.Clear();

			var mruTags = JaldaLinContext.UserContext.GetListForDisplay(MruTagName);
			foreach (var mruTag in mruTags)
			{
				try
				{
					// Each entry's Description holds serialized XML; an entry that fails to
					// deserialize is skipped, so one bad record does not hide the rest.
					var vectorEmbeddingInfo = (VectorEmbeddingInfo)XmlConverter.XmlToClassObject(mruTag.Description, typeof(VectorEmbeddingInfo));
					comboBoxRecentlyUsed.Items.Add(new { Value = vectorEmbeddingInfo, Text = mruTag.Name });
				}
				catch (Exception)
				{
				}
			}

			comboBoxRecentlyUsed.DisplayMemberPath = "Text";
			comboBoxRecentlyUsed.SelectedValuePath = "Value";
		}

		private void comboBoxRecentlyUsed_SelectedIndexChanged(object sender, EventArgs e)
		{
			var selectedItem = comboBoxRecentlyUsed.SelectedItem;
			// Items are anonymous objects, so Value is read by reflection; an item without a
			// usable Value yields null and nothing changes.
			var emailInfo = selectedItem?
				.GetType()
				.GetProperty("Value")?
				.GetValue(comboBoxRecentlyUsed.SelectedItem, null) as VectorEmbeddingInfo;

			if (emailInfo != null)
			{
				if (emailInfo != null) currentInstance.VectorEmbeddingInfo = emailInfo;
				RefreshView();
			}
		}

		protected override void RefreshView()
		{
			base.RefreshView();

			labelProvider.Content = currentInstance.VectorEmbeddingInfo.EmbeddingProviderType.ToString();
			// Setting SelectedItem can raise SelectionChanged, so SetProviderControl may run
			// twice; each run replaces the panel content.
			comboBoxProvider.SelectedItem = currentInstance.VectorEmbeddingInfo.EmbeddingProviderType;

			SetProviderControl();
		}

		private void ComboBoxProvider_SelectedIndexChanged(object sender, EventArgs e)
		{
			SetProviderControl();
		}

		public event EventHandler ProviderSelected;

		private void SetProviderControl()
		{
			var providerType = comboBoxProvider.SelectedItem;

			// A selection that is not an EmbeddingProviderType, such as no selection, leaves the
			// panel and control as they were and raises no event.
			if (providerType is EmbeddingProviderType)
			{
				switch ((EmbeddingProviderType)providerType)
				{
					// None clears the panel and the field control, so the checks below do not
					// run against a previous provider control.
					case EmbeddingProviderType.None:
						panelControl.Children.Clear();
						control = null;
						currentInstance.VectorEmbeddingInfo.EmbeddingProviderType = EmbeddingProviderType.None;
						ProviderSelected?.Invoke(this, EventArgs.Empty);
						return;

					case EmbeddingProviderType.OpenAI:
						control = new OpenAiConnectionControl
						{
							EmbeddingInfo = currentInstance.VectorEmbeddingInfo,
							DisplayModernUi = DisplayModernUi
						};
						currentInstance.VectorEmbeddingInfo.EmbeddingProviderType = EmbeddingProviderType.OpenAI;
						break;

					// Any other provider value keeps the previous control and raises no event.
					default:
						return;
				}
			}
			else
			{
				return;
			}

			AddControlToPanel(control);
			ProviderSelected?.Invoke(this, EventArgs.Empty);
		}

		private void AddControlToPanel(BaseDataFlowItemEditorControlWPF control)
		{
			// The child takes the panel's width before it is added.
			control.Width = panelControl.Width;
			panelControl.Children.Clear();
			panelControl.Children.Add(control);
		}

		private void FillProviderComboBox()
		{
			comboBoxProvider.Items.Clear();
			// Every enum value, including None, becomes a choice; a value without its own case
			// falls to the default branch.
			foreach (var value in Enum.GetValues(typeof(EmbeddingProviderType)))
			{
				comboBoxProvider.Items.Add(value);
			}
		}

		public bool VerifyCredentials()
		{
			if (control is OpenAiConnectionControl openAiControl)
			{
				return openAiControl.VerifyCredentials();
			}

			return true;
		}

		public bool TestConnection()
		{
			if (control is OpenAiConnectionControl openAiControl)
			{
				return openAiControl.TestConnection();
			}

			return true;
		}

		/// <summary>
		/// Determines whether the user can move to the next page based on valid information
		/// in all fields on this page.
		/// </summary>
		/// <returns>True if valid information is entered on this page, false otherwise.</returns>
		public bool CanMoveNext()
		{
			// Runs before validation so the reader options of a vector DB lookup carry the current
			// database and embedding info for later pages.
			SetVectorDbInfo();

			if (!VerifyCredentials() || !TestConnection())
			{
				return false;
			}

			var vectorEmbeddingInfo = currentInstance.VectorEmbeddingInfo;

			// With None, no model name is required.
			if (vectorEmbeddingInfo.EmbeddingProviderType != EmbeddingProviderType.None
				&& string.IsNullOrEmpty(vectorEmbeddingInfo.EmbeddingModelName))
			{
				InfoBoxWPF.ShowMessage("Please provide a valid Embedding Model.");
				return false;
			}

			// The MRU entry is saved only after every check has passed.
			SaveVectorConnectionMru();

			return true;
		}

		public void SaveVectorConnectionMru()
		{
			var vectorEmbeddingInfo = currentInstance.VectorEmbeddingInfo;
			if (vectorEmbeddingInfo.EmbeddingProviderType == EmbeddingProviderType.None) return;

			// Example: OpenAI with a model named abc gives "Provider:" plus the enum's
			// description, then "; EmbeddingModel:abc;". This text is the display name; the full
			// object is stored as XML.
			string MruTagValue = $"Provider:{EnumProcessor.GetDescription(vectorEmbeddingInfo.EmbeddingProviderType)}; EmbeddingModel:{vectorEmbeddingInfo.EmbeddingModelName};";
			JaldaLinContext.UserContext.AddMruInstance(MruTagName, MruTagValue, XmlConverter.ClassObjectToXml(vectorEmbeddingInfo));
		}

		private void SetVectorDbInfo()
		{
			if (Action is DataflowItemDataVectorDbLookup vectorDbReader)
			{
				vectorDbReader.ReaderOptions.VectorDbInfo = vectorDbReader.VectorDatabaseInfo;
				vectorDbReader.ReaderOptions.VectorEmbdInfo = vectorDbReader.VectorEmbeddingInfo;
			}
		}
	}
}
