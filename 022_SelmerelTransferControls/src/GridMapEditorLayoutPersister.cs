/*
 * Copies a grid map editor control's two grid property sets, splitter orientation and both
 * splitter positions into a GridModeLayout and writes it as XML text, or reads such text back onto
 * a control. The two methods share no state, so a string from GetLayout can be passed to
 * RestoreLayout at any later time.
 */
using System.IO;
using System.Xml.Serialization;

namespace Selmerel.TransferControls
{
	/// <summary>
	/// Serializes and de-serializes grid mode layout
	/// </summary>
	public class GridMapEditorLayoutPersister
	{
		/// <summary>
		/// Serializes the grid mode layout
		/// </summary>
		public string GetLayout(GridMapEditorControl editorControl)
		{
			var layout = new GridModeLayout
			{
				HorizontalProperties = editorControl.HorizontalGridProperties,
				VerticalLayoutProperties = editorControl.VerticalGridProperties,
				SplitterOrientation = editorControl.SplitterOrientation,
				HorizontalSplitterPosition = editorControl.HorizontalSplitterPosition,
				VerticalSplitterPosition = editorControl.VerticalSplitterPosition
			};

			var serializer = new XmlSerializer(typeof(GridModeLayout));
			var stringWriter = new StringWriter();

			// The writer collects the whole XML document in memory, which ToString then returns.
			serializer.Serialize(stringWriter, layout);
			return stringWriter.ToString();
		}

		/// <summary>
		/// Deserializes the grid mode layout
		/// </summary>
		public void RestoreLayout(GridMapEditorControl editorControl,string layoutString)
		{
			// Any exception is swallowed. Setters that already ran keep their values, so a failure
			// can leave the control partly restored.
			try
			{
				var serializer = new XmlSerializer(typeof(GridModeLayout));
				var stringReader = new StringReader(layoutString);

				var layout = (GridModeLayout)serializer.Deserialize(stringReader);
				editorControl.SplitterOrientation = layout.SplitterOrientation;
				editorControl.HorizontalGridProperties = layout.HorizontalProperties;
				editorControl.VerticalGridProperties = layout.VerticalLayoutProperties;
				editorControl.HorizontalSplitterPosition = layout.HorizontalSplitterPosition;
				editorControl.VerticalSplitterPosition = layout.VerticalSplitterPosition;
			}
			catch (System.Exception)
			{
			}
		}
	}
}
