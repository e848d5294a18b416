/*
 * Base for toolbar buttons that open a category's pop-up menu and show as checked while it is
 * open. The static CommandType is shared by all subclasses and records which button type was
 * pressed last, so at most one button type reports Checked at a time. Perform toggles or transfers
 * that state, then asks ResultsControl to show the items for the descriptor's text.
 */
using Selmerel.Dataprep;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using System;

namespace Selmerel.TransferFlowUI.Atl.Toolbar
{
    public abstract class AtlToolbarButtonCommandControlBase : AtlCommandControlBase
    {
        private bool _Checking;
        private readonly LocalizableCommand _Descriptor;

        public static Type CommandType { get; set; }

        protected override AtlCommand Command { get; } = new AtlNullCommand();

        public AtlToolbarButtonCommandControlBase()
        {
            CheckGroupName = "DataPrep";
            IsCheckable = true;
        }

        public override bool Checked
        {
            get
            {
                // Once another button type has been pressed, this one reads as unchecked even if
                // its own _Checking is still true.
                if (CommandType != GetType())
                    return false;

                // Checked is also false when there is no ResultsControl or its form is hidden.
                return _Checking && (ResultsControl?.IsFormVisible() ?? false);
            }
        }

        protected LocalizableCommand ToolbarButtonDescriptor
        {
            get => _Descriptor;
            init
            {
                // A null descriptor is ignored, leaving Descriptor and its menu text untouched.
                if (value == null)
                    return;

                _Descriptor = value;
                Descriptor = value;
                Descriptor.MenuItemText = AddExtraSpaceAtEnd(Descriptor.MenuItemText);
            }
        }

        private string AddExtraSpaceAtEnd(string itemText)
        {
            // Only spaces are trimmed; for example " Read " becomes "Read" followed by two spaces.
            var text = itemText.Trim(' ');
            return $"{text}{' '}{' '}";
        }

        protected override void Perform()
        {
            var thisCommandType = GetType();

            // Pressing the same type twice flips the state, so Join then Join leaves Join
            // unchecked. Join then Read makes Read the current type and checks it.
            if (thisCommandType == CommandType)
                _Checking = !_Checking;
            else
            {
                CommandType = thisCommandType;
                _Checking = true;
            }


            // The check state has already changed by this point, even when there is no descriptor
            // to show.
            if (ToolbarButtonDescriptor == null)
                return;

            ResultsControl?.ShowMenuItems(ToolbarButtonDescriptor.MenuItemText);
        }
    }
}
