/*
 * Wizard page that shows the configuration parameters of the current action in a grid and builds a
 * read-from-source script that carries the entered values. On each action change it hooks
 * mouse-wheel scrolling. It then shows a no-parameters view, a shared-connection notice or the
 * full grid. For items with dynamic parameters, the parameter info is refreshed against an XML
 * clone of the document that holds the current in-memory item data. GetParametersQuery reparses
 * script text, replaces the first command's parameters with the non-empty grid values as string
 * constants, and regenerates the code.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.RulesEngine.Atl;
using Selmerel.Transfer;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Selmerel.TransferControls;
using Selmerel.DataTransfer.Wizards;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "MapPage", Title = "Config Parameters", Tooltip = "Config Parameters")]
	public class WizardPageConfigParametersWPF : WizardPageFlowBaseWPF
	{
		protected override Type EditorControlType => typeof(ConfigParametersGridControlWPF);

		private void EditorControl_ParametersChanged(object sender, EventArgs e)
		{
			UpdateParameters();
		}

		protected override void OnActionChanged()
		{
			var editor = editorControl as ConfigParametersGridControlWPF;
			// Unsubscribing first stops repeated action changes from attaching the handler more
			// than once, which would scroll several times per wheel step.
			editor.PreviewMouseWheel -= OnPreviewMouseWheel;
			editor.PreviewMouseWheel += OnPreviewMouseWheel;

			// Items without parameter support leave the grid as it was.
			if (ItemData is not ISupportsParameters2 config)
			{
				return;
			}

			// Without a designer context there is no document to read parameters from.
			if (DesignerContext == null)
			{
				editor.ShowNoParameters();
			}
			else if(config.IsShared)
			{
				editor.ShowParametersNotAvailableInSharedConnection();
			}
			else
			{
				var document = DesignerContext.Document;

				var info = GetParameterInfo(config);
				if(config is ISupportsDynamicParameters)
				{
					// The clone lets the refresh see the edited item data without changing the
					// live document.
					document = GetDocumentCloneWithCurrentItemData(document, config);
				}
				info.RefreshFlowDocument(document);
				editor.SetItemData(config, DesignerContext);
			}
		}
		private void OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
		{
			var editor = sender as ConfigParametersGridControlWPF;
			var parent = GetParentScrollViewer(editor);
			if(parent != null)
			{
				// Scrolls the enclosing scroll viewer by the wheel delta and marks the event
				// handled; for example, a delta of 120 at offset 300 scrolls to 180. When no
				// scroll viewer is found, the event is left unhandled.
				parent.ScrollToVerticalOffset(parent.VerticalOffset - e.Delta);
				e.Handled = true;
			}
		}

		private ScrollViewer GetParentScrollViewer(DependencyObject control)
		{
			// The walk starts at the control itself and returns null once it passes the root of
			// the visual tree.
			while(control != null && control is not ScrollViewer)
			{
				control = VisualTreeHelper.GetParent(control);
			}
			return control as ScrollViewer;
		}

		private FlowDocument GetDocumentCloneWithCurrentItemData(FlowDocument document, ISupportsParameters2 itemData)
		{
			var clone = document.CloneWithXmlSerialization();
			// The cloned action is found by the item's name, and its item data is replaced with
			// the in-memory instance.
			clone.Actions[itemData.Name].ItemData = itemData;
			
			return clone;
		}

		private FlowDocumentParameterInfo GetParameterInfo(ISupportsParameters2 itemData)
		{
			var info = new FlowDocumentParameterInfo();
			// The info holds only this item's parameters.
			info.ActionParameters.Add(itemData.GetParameters());
			return info;
		}
		private void UpdateParameters()
		{ 
			_ = ItemData as ISupportsParameters2;
		}

		/// <summary>
		/// Returns a query that basically does ReadFromSource with passed values.
		/// </summary>
		public string GetParametersQuery(string text)
		{
			var  paramDict = ((ConfigParametersGridControlWPF)editorControl).ParametersDict;
			var atlScript = new AtlScriptParser(text);
			// Only the first parsed command is used; text that yields no command gives an empty
			// string.
			var cmd = atlScript.GetParsedCommands().FirstOrDefault();
			if(cmd == null)
			{
				return string.Empty;
			}

			var readFrom = cmd as AtlReadFromSource;
			if (readFrom != null)
			{
				// Existing parameters are cleared, so the output carries only the grid's values;
				// commands other than read-from-source are regenerated as parsed.
				readFrom.Parameters.Clear();
				foreach (var (key, val) in paramDict.Where(p => p.Value != null && !string.IsNullOrEmpty(p.Value)))
				{
					// Each key loses its first node before becoming an identifier, and each value
					// becomes a string constant; entries with empty values are left out.
					var key2 = new AeIdentifier(key.ToString().RemoveFirstNode());
					var val2 = new AtlExpression(new AeConstant(val, DataType.String));
					readFrom.Parameters.Add(new AtlSourceActionParameter(key2, val2));
				}
			}

			return cmd.GenerateCode();
		}
	}
}
