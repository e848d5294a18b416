/*
 * Shows an entry for the program's name while the editor can save, and writes each text change
 * straight into Program.Name. A _changed flag records user edits made since the last
 * UpdateControls. UpdateFromSelectedIfNeeded uses that flag to decide whether a name from
 * elsewhere may overwrite the entry.
 */
using Microsoft.Maui.Controls;

namespace JaldaLin
{
    public class ProgramNameElement : EditorElement
    {
        private DoubleLabel _doubleLabel;
        private SelmerelEntry _entry;
        private bool _changed;

        public ProgramNameElement(int elementIndex, IEditor editor) : base(elementIndex, editor)
        {
        }

        public void EndEditing()
        {
            _entry?.EndEditing();
        }

        protected override bool IsActive()
        {
            return _editor.CanSave();
        }

        protected override void RenderControls()
        {
            base.RenderControls();
            _doubleLabel = new DoubleLabel()
            {
                Title = Localization.Current.general_name,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
            };

            _entry = new SelmerelEntry()
            {
                HeightRequest = 40,
                HorizontalOptions = LayoutOptions.Fill,
            };
            _entry.TextChanged += OnEntryTextChanged;

            _editor.AddElementControls(_elementIndex, 20, _doubleLabel, _entry);
        }

        private void OnEntryTextChanged(object sender, TextChangedEventArgs e)
        {
            _changed = true;
            _editor.Program.Name = e.NewTextValue;
            UpdateProgram();
        }

        protected override void UpdateControls()
        {
            base.UpdateControls();
            // Setting the entry text raises TextChanged, which sets _changed and rewrites
            // Program.Name. Resetting the flag afterwards keeps this programmatic update from
            // counting as a user edit.
            UpdateEntryText();
            _changed = false;
        }

        protected override void RemoveControls()
        {
            base.RemoveControls();
            _entry.TextChanged -= OnEntryTextChanged;
            _editor.RemoveElementControls(_doubleLabel, _entry);
            _doubleLabel = null;
            _entry = null;
        }

        private void UpdateEntryText()
        {
            if (_entry == null)
                return;
            // The entry shows the name after it passes through Localization.Localize, not the raw
            // stored name.
            _entry.Text = Localization.Localize(_editor.Program.Name);
        }

        /// <summary>
        /// The name is taken from selected only when selected is non-null, no local edit is
        /// pending, its UniqueId matches the edited program and its name differs.
        /// </summary>
        public void UpdateFromSelectedIfNeeded(IProgram selected)
        {
            if (selected == null)
                return;
            if (_changed)
                return;
            if (!selected.UniqueId.Equals(_editor.Program.UniqueId))
                return;
            if (selected.Name.Equals(_editor.Program.Name))
                return;
            _editor.Program.Name = selected.Name;
            UpdateEntryText();
        }
    }
}
