/*
 * Provides the WPF diagram view for dataflow documents, where a link the user draws becomes a map
 * between tree items or a full link between nodes. The constructor makes the view the document's
 * default view and restores the orthogonal-links setting stored in the user context.
 * OnFlowLinkCreated removes the drawn link and, for links between tree items, adds an item map on
 * a worker thread; for an AI match it shows a modal progress dialog whose Cancel button cancels
 * the shared token. The _Suspend flag and IsMappingAllowed block new links until that work
 * finishes, and Dispose removes the event handlers the view added.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.Core;
using Selmerel.TransferFlowUI;
using Selmerel.TransferControls.Utilities;
using Selmerel.UserInterface.Factory;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.WindowsControls;
using Selmerel.Localization;
using Selmerel.Persistence;

namespace Selmerel.TransferControls
{
    public class DiagramViewDataflowWpf : DiagramViewFlowBaseWpf
	{
		public bool AIMappingEnabled { get; set; }
		/// <summary>
		/// Starts true and is cleared only while an AI match runs; when it is false, a link drawn
		/// during that time is removed and a warning is shown.
		/// </summary>
		public bool IsMappingAllowed { get; set; } = true;
		#region Constructors
		public DiagramViewDataflowWpf()
		{
			DiagramDocument.DefaultView = this;
			// The handler runs each time the flow document is swapped, so the new document's undo
			// manager also raises the view's undo/redo event.
			DiagramDocument.FlowDocumentReplaced += DiagramViewDataflow_FlowDocumentReplaced;		
			
			// Reads the same key that the setter writes.
			if (JaldaLinContext.Client.UserContext.ContainsDefault("OrthogonalLinksDefault"))
			{
				// The assignment goes through the overriding setter, so the value just read is
				// written back to the same key.
				UseOrthogonalLinks = bool.Parse(JaldaLinContext.Client.UserContext["OrthogonalLinksDefault"].Value);
			}
		}

		protected override void OnCreateDiagramDocument()
		{
			DiagramDocument = new DiagramDocumentModelDataflow(DiagramViewComponent);
		}
		#endregion Constructors

		#region Properties

		internal IDiagramFlowDocument DataflowDocument
		{
			get { return DiagramDocument; }
		}

		public ActivityIndicatorController _activityIndicatorUpdate = ActivityIndicatorController.GetInstance();


       
        public override bool UseOrthogonalLinks
		{
			get
			{
				return base.UseOrthogonalLinks;
			}
			set
			{
				// The value is stored as a string, for example "True", which bool.Parse reads back
				// in the constructor; the key is added as a NextTimeDefault the first time and
				// updated after that.
				base.UseOrthogonalLinks = value;
                if(!JaldaLinContext.Client.UserContext.ContainsDefault("OrthogonalLinksDefault"))
                { 
                JaldaLinContext.Client.UserContext.AddDefault(new NextTimeDefault("OrthogonalLinksDefault", value.ToString()));
                return;
                }
                JaldaLinContext.Client.UserContext["OrthogonalLinksDefault"].Value = value.ToString();
            }
		}
		#endregion Properties

		#region Methods

		void DiagramViewDataflow_FlowDocumentReplaced(object sender, EventArgs e)
		{
			FlowDocument.UndoManager.UndoRedoStackChanged += UndoManager_UndoRedoStackChanged;
		}

		void UndoManager_UndoRedoStackChanged(object sender, EventArgs e)
		{
			RaiseUndoRedoUpdatedEvent();
		}
		
        

        protected override async Task OnFlowLinkCreated(IDiagramLink goLink)
		{
			// While a map is being added (the modal dialog still processes input), any further
			// link is removed at once rather than mapped.
			if (_Suspend)
			{
				DiagramDocument.Remove(goLink);

				if (!IsMappingAllowed)
				{
					ToastNotification.ShowWarning(Localizable.Strings.MappingNotAllowed);
				}

				return;
			}

			try
            {
				var progressForm = SetProgressFormInfo();
				var cancellationTokenSource = GetCancellationToken();

				// Cancelling the token, either from the dialog's Cancel button or elsewhere, also
				// sends the request to close the dialog.
				cancellationTokenSource.Token.Register(() => CloseProgressForm());

				RegisterProgressFormEvents(cancellationTokenSource, progressForm);

				var fromNode = (IFlowNode)goLink.FromNode.TopLevelObject;
				var toNode = (IFlowNode)goLink.ToNode.TopLevelObject;

				
					// Set before the tree-item check, so it covers both the map path and the
					// AddLink path, and the finally block clears it.
					_Suspend = true;
				if (TryGetTreeItemsFromLink(goLink, out var from, out var to))
					{
						DiagramDocument.Remove(goLink);
						var modifier = Keyboard.Modifiers;

						var mapType = MapType.ObjectToObject;
						// Alt takes precedence over Shift: with Alt+Shift held the type is
						// ObjectToObjectPreserveType, with Shift only it is
						// ObjectToObjectCurrentLevelOnly, and with neither it stays
						// ObjectToObject.
						if (modifier.HasFlag(ModifierKeys.Alt)) mapType = MapType.ObjectToObjectPreserveType;
						else if (modifier.HasFlag(ModifierKeys.Shift)) mapType = MapType.ObjectToObjectCurrentLevelOnly;

						// The constructor receives ObjectToObject, and the chosen key-modifier
						// variant goes into MapLinkType.
						var itemMap = new FlowDocumentItemMap(from.PathString, to.PathString, MapType.ObjectToObject) { MapLinkType = mapType };

						var automapType = IsAiMappingAllowed(from, to) ? AutoMapperMatchType.AiMatch : AutoMapperMatchType.FuzzyMatch;
						var flowDocument = DiagramDocument.FlowDocument;
					// The map is added on a worker thread so that the modal progress dialog below
					// does not block it. AI mapping errors are shown here; others surface at the await.
					var addMapTask = Task.Run(async () =>
					{
						try
						{
							await flowDocument.AddMap(itemMap, cancellationTokenSource, automapType).ConfigureAwait(true);
						}
						catch (AiAutoMapException ex)
						{
							InfoBoxWPF.ShowError(ex);
						}
						finally
						{
							CloseProgressForm();
						}

					}, cancellationTokenSource.Token);

					// Only an AI match shows the dialog; ShowDialog blocks this method until the
					// dialog is closed, either by the worker's finally, by the token callback or
					// by Cancel.
					if (automapType == AutoMapperMatchType.AiMatch)
					{
						IsMappingAllowed = false;
						ShowProgressForm(progressForm);
					}

					// When the target path ends with ParameterConstants.SurroundedNew, the target
					// node's tree view is scrolled down.
					if (itemMap.End.EndsWith(ParameterConstants.SurroundedNew))
                    {
                        ((toNode as BaseNodeControl)?.TreeView)?.ScrollDown();
                    }

						// Errors from AddMap other than AiAutoMapException, and cancellation of
						// the task, are thrown here and handled by the catch below.
						await addMapTask;

						if (ControlEventLog.IsRecording)
						{
							// Enum values concatenate by name, so Start "A.x" and End "B.y" are
							// logged as "A.x.Outgoing->B.y.Incoming".
							var fromPort = itemMap.Start + "." + PortDirection.Outgoing;
							var toPort = itemMap.End + "." + PortDirection.Incoming;
							ControlEventLog.LogMap($"{fromPort}->{toPort}", nameof(DiagramViewFlowBaseWpf));
						}
					}
					else
					{
						// Reached when the link does not join two tree items, so the link is
						// treated as one between whole nodes.
						AddLink(goLink, fromNode, toNode);
					}
            }
			catch (Exception ex)
			{
				CloseProgressForm();
				IsMappingAllowed = true;
				// A cancellation whose message equals the localized TaskCanceledByUser text shows
				// only that message; any other exception is shown in full.
				if (ex.Message == Localizable.Strings.TaskCanceledByUser)
				{
					InfoBoxWPF.ShowError(ex.Message);
					return;
				}

				InfoBoxWPF.ShowError(ex);
			}
			finally
			{
				CloseProgressForm();
				_Suspend = false;
				IsMappingAllowed = true;
			}
		}

		private void CloseProgressForm()
		{
			ProgressFormClosingEventController.PublishCloseFormRequest();
		}

		/// <summary>
		/// Each call adds a new handler to the dialog's Cancel button, so each dialog is expected
		/// to be created and registered once.
		/// </summary>
		private void RegisterProgressFormEvents(CancellationTokenSource cancellationTokenSource, FormShowProgressWPF progressForm)
		{
			progressForm.ButtonCancel.Click += (sender, e) =>
			{
				cancellationTokenSource.Cancel();
				progressForm.Close();
			};
		}

		private CancellationTokenSource GetCancellationToken()
		{
			return new CancellationTokenSource();
		}

		private FormShowProgressWPF SetProgressFormInfo()
		{
			FormShowProgressWPF progressForm = new FormShowProgressWPF();
			progressForm.ButtonCancel.Visibility = Visibility.Visible;
			progressForm.Status = Localizable.Strings.AINorthStarIsFindingMapsOnSemanticCloseness;
			return progressForm;
		}

		private void ShowProgressForm(FormShowProgressWPF progressForm)
		{
			progressForm.ShowDialog();
		}


    


        /// <summary>
        /// Replaces the drawn diagram link with a FullMap link between the two node item names in
        /// the flow document; subclasses can override it to change what a node-to-node link does.
        /// </summary>
        protected virtual void AddLink(IDiagramLink goLink, IFlowNode fromNode, IFlowNode toNode)
		{
			DiagramDocument.Remove(goLink);
            DiagramDocument.FlowDocument.AddLink(fromNode.Item.Name, toNode.Item.Name, FlowDocumentLinkType.FullMap);
        }

		protected override void OnLoad(object sender, RoutedEventArgs e)
		{
			// calling base class functionality
			base.OnLoad(sender, e);
		}
		#endregion Methods

		#region Context Menu and ToolBars

		protected override List<Selmerel.Core.ICommand> GetContextSpecificCommands(Point docPoint)
		{
			// The toolbar builder's document-object commands come first in the list, followed by
			// the commands from the base class.
			List<Selmerel.Core.ICommand> commands = new List<Selmerel.Core.ICommand>();

			var toolbarBuilder = new DataflowToolbarBuilder();
			toolbarBuilder.AddDocumentObjectCommands(commands, docPoint);

			commands.AddRange(base.GetContextSpecificCommands(docPoint));

			return commands;
		}

        #endregion Context Menu and ToolBars

		#region IDescriptiveObject Members

		public string GetDescription()
		{
			return GetDescriptor().GetFullDescription();
		}

		public override IDescriptor GetDescriptor()
		{
			return new DiagramViewDataflowDescriptor(this);
		}
        #endregion

        /// <summary>
        /// Handlers are detached before the document is disposed; only the undo manager of the
        /// current flow document is unsubscribed.
        /// </summary>
        public override void Dispose()
        {
			DiagramDocument.FlowDocumentReplaced -= DiagramViewDataflow_FlowDocumentReplaced;
			if (FlowDocument?.UndoManager != null)
			{
				FlowDocument.UndoManager.UndoRedoStackChanged -= UndoManager_UndoRedoStackChanged;
			}			

			DiagramDocument.Dispose();

			base.Dispose();
		}

		#region Static

		/// <summary>
		/// The normal stroke color.
		/// </summary>
		public static readonly System.Windows.Media.Color NormalFlowColor = System.Windows.Media.Colors.Green;

		/// <summary>
		/// The error stroke color.
		/// </summary>
		public static readonly System.Windows.Media.Color ErrorFlowColor = System.Windows.Media.Colors.Red;

		/// <summary>
		/// The brush to use when drawing highlights.
		/// </summary>        
		public static readonly System.Windows.Media.SolidColorBrush NormalBrush = new System.Windows.Media.SolidColorBrush(NormalFlowColor);

		/// <summary>
		/// The brush to use when drawing error highlights.
		/// </summary>        
		public static readonly System.Windows.Media.SolidColorBrush ErrorBrush = new System.Windows.Media.SolidColorBrush(ErrorFlowColor);

		/// <summary>
		/// The pen to use when drawing normal strokes.
		/// </summary>
		public static readonly System.Windows.Media.Pen NormalPen = new System.Windows.Media.Pen(NormalBrush, 1);

		/// <summary>
		/// The pen to use when drawing error strokes.
		/// </summary>
		public static readonly System.Windows.Media.Pen ErrorPen = new System.Windows.Media.Pen(ErrorBrush, 1);

		#endregion Static

    }
}
