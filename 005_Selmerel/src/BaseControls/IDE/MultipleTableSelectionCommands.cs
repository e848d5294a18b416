/*
 * Toolbar and menu commands that act on a MultipleTableSelection given as their context control:
 * toggling whether views are listed, ticking every table and clearing every tick. The shared base
 * class sets the category, names each command after its runtime type and enables a command only
 * when its context control is a MultipleTableSelection.
 */
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.IDE;
using Selmerel.WindowsControls;

namespace Selmerel.BaseControls.IDE
{
    public abstract class MultipleTableSelectionCommandBase : CommandBase
    {
        public MultipleTableSelectionCommandBase() : base()
        {
            Category = "TableSelection";
            // GetType returns the concrete subclass, so each command gets its own name, for
            // example MultipleTableSelectionCommandSelectAll.
            Name = this.GetType().Name;
        }

        public override bool Enabled
        {
            get { return SelectionControl != null; }
        }
        public override bool PopupEnabled
        {
            get { return SelectionControl != null; }
        }

        protected MultipleTableSelection SelectionControl
        {
            // The as cast yields null for any other control type, which turns Enabled and
            // PopupEnabled false.
            get { return ContextControl as MultipleTableSelection; }
        }
    }

    public class MultipleTableSelectionCommandShowViews : MultipleTableSelectionCommandBase
    {
        public MultipleTableSelectionCommandShowViews() : base()
        {
            Descriptor = Commands.MultipleTableSelectionCommandShowViews;
            IsCheckable = true;
        }
        public override bool Checked
        {
            get { return SelectionControl != null && SelectionControl.ShowViews; }
        }
        /// <summary>
        /// Needs a MultipleTableSelection context; flipping ShowViews makes the control reload its
        /// table list.
        /// </summary>
        protected override void Perform()
        {
            SelectionControl.ShowViews = !SelectionControl.ShowViews;
        }
    }
    public class MultipleTableSelectionCommandSelectAll : MultipleTableSelectionCommandBase
    {
        public MultipleTableSelectionCommandSelectAll() : base()
        {
            Descriptor = Commands.MultipleTableSelectionCommandSelectAll;
        }
        protected override void Perform()
        {
            SelectionControl.SelectAll();
        }
    }
    public class MultipleTableSelectionCommandDeselectAll : MultipleTableSelectionCommandBase
    {
        public MultipleTableSelectionCommandDeselectAll() : base()
        {
            Descriptor = Commands.MultipleTableSelectionCommandDeselectAll;
        }
        protected override void Perform()
        {
            SelectionControl.DeslectAll();
        }
    }

}
