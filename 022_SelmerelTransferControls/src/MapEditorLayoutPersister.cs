/*
 * Saves and restores the map editor's screen layout as an XML string. GetLayout copies tree node
 * orders, line mode, the selected mapper's destination field, the bounds of three child controls
 * and the map control sizes into a MapEditorLayout and serializes it with XmlSerializer.
 * RestoreLayout deserializes that string and writes the same values back, matching each control
 * layout to a live control by name. MapControlLayouts carries one size per mapping kind and
 * travels with the layout as a whole.
 */
using System;
using System.Drawing;
using System.IO;
using System.Xml.Serialization;
using System.Windows.Forms;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Default sizes for each kind of map control; a restored layout replaces this whole object on
    /// the field map, so these values only apply before any restore.
    /// </summary>
    public class MapControlLayouts
    {
        public Size FieldToFieldSize = new Size(547, 157);
        public Size ExpressionSize = new Size(563, 195);
        public Size DbTableLookupSize = new Size(547, 305);
        public Size DbMultiCOlumnTableLookupSize = new Size(597, 340);
        public Size AnchorSize = new Size(547, 208);
        public Size SQlStatementMapperSize = new Size(547, 340);
        public Size ValueSize = new Size(547, 117);
        public Size NullSize = new Size(547, 107);
        public Size ListLookupSize = new Size(557, 240);
    }

    public class MapEditorLayoutPersister
    {
        /// <summary>
        /// This method serializes control's state to a string
        /// </summary>
        public string GetLayout(LineMapEditorControl editorControl)
        {
            //get other states
            var currentLayout = new MapEditorLayout();

            // Control Layouts
            currentLayout.SourceNodeOrder = editorControl.SourceTree.NodeOrder;
            currentLayout.DestinationNodeOrder = editorControl.DestinationTree.NodeOrder;
            // The layouts are stored by control name, so their order here does not matter to
            // RestoreLayout.
            currentLayout.ControlLayouts.Add(new ControlLayout(editorControl.SourceContainer));
            currentLayout.ControlLayouts.Add(new ControlLayout(editorControl.DestinationContainer));
            currentLayout.ControlLayouts.Add(new ControlLayout(editorControl.fieldMap));
            currentLayout.MapControlLayouts = editorControl.fieldMap.MapControlLayouts;

            // Serialize object to string
            var xmlSerializer = new XmlSerializer(typeof(MapEditorLayout));
            // With no mapper selected the field name is left unset in the saved layout.
            if (editorControl.CurrentMapper != null)
            {
                currentLayout.SelectedMapperDestinationFieldName = editorControl.CurrentMapper.DestinationFieldPath;
            }

            currentLayout.LineMode = editorControl.ShowLineMode;

            var sw = new StringWriter();
            xmlSerializer.Serialize(sw, currentLayout);
            return sw.ToString();
        }

        /// <summary>
        /// This method restores control's layout from string - inverse operation of <see cref="GetLayout"/>
        /// </summary>
        public void RestoreLayout(LineMapEditorControl editorControl, string layoutString)
        {
            // Convert string to object
            try
            {
                var xmlSerializer = new XmlSerializer(typeof(MapEditorLayout));
                var sr = new StringReader(layoutString);
                // A malformed or empty string throws here and nothing is applied; a failure after
                // this point leaves the steps already done in place, because the catch below
                // swallows every exception.
                var layout = (MapEditorLayout)xmlSerializer.Deserialize(sr);
                editorControl.SourceTree.NodeOrder = layout.SourceNodeOrder;
                editorControl.DestinationTree.NodeOrder = layout.DestinationNodeOrder;

                editorControl.ShowLineMode = layout.LineMode;
                editorControl.SelectedMapperDestinationFieldName = layout.SelectedMapperDestinationFieldName;

                //apply layouts
                foreach (ControlLayout controlLayout in layout.ControlLayouts)
                {
                    ApplyLayout(editorControl, controlLayout);
                }

                // Assigned last, after every control has been positioned.
                editorControl.fieldMap.MapControlLayouts = layout.MapControlLayouts;
            }
            catch (Exception)
            {
                return;
            }

        }

        /// <summary>
        /// Unknown names are ignored, so a layout saved with a renamed control is skipped rather
        /// than failing the restore.
        /// </summary>
        private void ApplyLayout(LineMapEditorControl editorControl, ControlLayout layout)
        {
            Control control = null;

            if (layout.Name == editorControl.SourceContainer.Name)
            {
                control = editorControl.SourceContainer;
            }
            else if (layout.Name == editorControl.DestinationContainer.Name)
            {
                control = editorControl.DestinationContainer;
            }
            else if (layout.Name == editorControl.fieldMap.Name)
            {
                control = editorControl.fieldMap;
            }

            if (control == null)
                return;

            control.TabIndex = layout.Index;

            // Negative coordinates are clamped to zero so a control never lands above or left of
            // its parent, e.g. (-12, 40) becomes (0, 40); the size is applied unchanged.
            var location = new Point(layout.Location.X, layout.Location.Y);

            if (location.X < 0)
                location.X = 0;

            if (location.Y < 0)
                location.Y = 0;

            control.Location = location;
            control.Size = layout.Size;
        }
    }
}
