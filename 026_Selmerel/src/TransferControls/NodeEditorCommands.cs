/*
 * Defines the task editor's commands and its task-switching toolbar combo. Every command derives
 * from a base that stores the editor container and the "TaskEditor" category. ApplyChanges and
 * DiscardChanges close the container with true and false. UserDefinedCommand wraps a core command
 * and passes its enabled and checked state, its sub-commands and its sync or async run through to
 * it. The combo box lists task names in sorted order and passes the chosen name to
 * EditDifferentNode.ChangeEditingNode. A loading flag keeps selections made from code, through
 * SetSelectedView, from triggering that switch.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.WrapperContainers.Commands;
using Selmerel.UserInterface.Enums;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI;
using Selmerel.UserInterface.Interfaces.Commands;

namespace Selmerel.TransferControls
{
    internal abstract class EditorControlCommands : CommandBaseWPF
    {
        /// <summary>
        /// Because this constructor is private, derived classes must use the public constructor and
        /// supply a container.
        /// </summary>
        private EditorControlCommands() : base()
        {

        }

        public EditorControlCommands(ITaskActionContainer container)
        {
            Category = "TaskEditor";
            TaskControlContainer = container;
        }

        public ITaskActionContainer TaskControlContainer { get; set; }
    }

    class EditDifferentNode : EditorControlCommands
    {
        public EditDifferentNode(ITaskActionContainer container) : base(container)
        {
            Name = "EditDifferentNode";
            Descriptor = Localizable.Commands.EditDifferentNode;
            this.ToolbarImage = IconManager.GetImage(Localizable.Images.Transfer16);
        }

        /// <summary>
        /// True when the task being edited uses the "VmdlEntityCache" action template.
        /// </summary>
        public bool EditingCache => TaskControlContainer.TaskItem.ActionTemplateName == "VmdlEntityCache";

        internal void ChangeEditingNode(string documentItemName)
        {
            // The loop does not stop at the first match, so if several tasks share the name, the
            // last one becomes the edited item.
            foreach (IFlowNode taskInfoNode in TaskControlContainer.DiagramView.DiagramDocument.Tasks)
            {
                if (taskInfoNode.Item.Name == documentItemName)
                {
                    if (EditingCache)
                    {
                        if (TaskControlContainer.DiagramView is DiagramViewDataModelVirtualWpf dataModelView)
                        {
                            // The order matters: the old object gets its original template back
                            // before the new object becomes current, and only then is the new
                            // object's template stored and swapped for cache editing.
                            dataModelView.RevertTemplateForCurrentlyEditingObject();
                            dataModelView.SetCurrentlyEditingObject(taskInfoNode.Item);
                            dataModelView.StoreOriginalTemplateNameAndAssignForCacheEditing();
                        }
                    }
                    // This assignment runs for every match, even when the view is not a data-model
                    // view.
                    TaskControlContainer.TaskItem = taskInfoNode.Item;
                }
            }
        }
    }

    class ApplyChanges : EditorControlCommands
    {
        #region Constructor

        public ApplyChanges(TaskActionContainerWPF container) : base(container)
        {
            Name = "ApplyChanges";
            Descriptor = Localizable.Commands.ApplyChanges;
            var image = IconManager.GetImage(Localizable.Images.OK16);
            MenuImage = image;
            ToolbarImage = image;
        }

        #endregion

        #region Base Overrides

        protected override void Perform()
        {
            // Passing true marks the close as applying the edits, unlike DiscardChanges, which
            // passes false.
            TaskControlContainer.Close(true);
        }

        #endregion
    }

    class DiscardChanges : EditorControlCommands
    {
        #region Constructor

        public DiscardChanges(TaskActionContainerWPF container) : base(container)
        {
            Name = "DiscardChanges";
            Descriptor = Localizable.Commands.DiscardChanges;
            var image = IconManager.GetImage(Localizable.Images.Cancel16);
            MenuImage = image;
            ToolbarImage = image;
        }

        #endregion

        #region Base Overrides

        protected override void Perform()
        {
            TaskControlContainer.Close(false);
        }

        #endregion
    }

    class UserDefinedCommand : EditorControlCommands
    {
        public UserDefinedCommand(ITaskActionContainer container, Selmerel.Core.ICommand command) : base(container)
        {
            // The null check runs before any member of the wrapped command is read.
            if (command == null) throw new ArgumentNullException("command");
            InnerCommand = command;
            Name = InnerCommand.Name;
            Descriptor = new Selmerel.Localization.LocalizableCommand
            {
                MenuItemText = command.MenuItemText
            };
            MenuImage = ToolbarImage = InnerCommand.MenuImage;
            // Only the sub-commands the wrapped command has at construction are added.
            this.SubCommands.AddRange(command.SubCommands);
            this.IsAsync = InnerCommand?.IsAsync ?? false;
            IsCheckable = command.IsCheckable;
        }

        protected Selmerel.Core.ICommand InnerCommand { get; }
        /// <summary>
        /// The property pattern yields false when InnerCommand is null or IsAllowed is false.
        /// </summary>
        public override bool Enabled => InnerCommand is { IsAllowed: true };

        public override bool Checked => InnerCommand is { Checked: true };

        protected override void Perform() => InnerCommand?.RunCommand();

        /// <summary>
        /// When there is no inner command, a completed task is returned, so callers never await
        /// null.
        /// </summary>
        protected override System.Threading.Tasks.Task PerformAsync() => InnerCommand?.RunCommandAsync() ?? System.Threading.Tasks.Task.CompletedTask;
    }

    class ToolbarTaskContextCombo : UiBarComboBoxCommand
    {
        DiagramViewFlowBaseWpf _DiagramView;
        /// <summary>
        /// Set while SetSelectedView picks an item, so the selection handler ignores that change.
        /// </summary>
        bool _Loading;

        public ToolbarTaskContextCombo(EditDifferentNode command, DiagramViewFlowBaseWpf view)
        : base(command.Category, command.Name, command.MenuItemText, -1)
        {
            Category = command.Category;
            Text = command.MenuItemText;
            SelectedIndexChanged += ToolbarTaskContextCombo_SelectedIndexChanged;
            Tag = command;
            ToolTipEnabled = true;
            ToolTipText = command.TooltipText;
            // The DiagramView setter already fills the combo, and FillCombo clears Items first, so
            // the second fill below adds no duplicates.
            DiagramView = view;
            Width = 150;
            Style = SelmerelBarComboBoxCommandStyle.DropDownList;
            DropDownWidth = 150;
            FillCombo();
        }

        protected DiagramViewFlowBaseWpf DiagramView
        {
            get => _DiagramView;
            set
            {
                _DiagramView = value;
                FillCombo();
            }
        }

        bool EditingCache => false;

        void FillCombo()
        {
            DiagramDocumentDataModelVirtual document;

            // The list is cleared first, so a null view leaves it empty.
            Items.Clear();

            if (DiagramView == null)
                return;

            if (EditingCache)
            {
                var d = DiagramView.DiagramDocument;
                if ((document = d as DiagramDocumentDataModelVirtual) != null)
                {
                    foreach (string name in document.Tasks.Where(task => document.FlowDocument.IsCacheEnabled(task.Item)).Select((BaseNodeData node) => node.Item.Name).OrderBy(name => name))
                    {
                        Items.Add(name);
                    }
                    return;
                }
            }

            // Every task's name is listed, sorted by the default string comparer.
            foreach (string name in DiagramView.DiagramDocument.Tasks.Select(node => node.Item.Name).OrderBy(name => name))
            {
                Items.Add(name);
            }
        }

        void ToolbarTaskContextCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_Loading)
                return;

            var me = (ISelmerelBarComboBoxCommand)sender;
            var command = (EditDifferentNode)me.Tag;
            // When no item is selected, the edited node stays as it is.
            if (me.SelectedItem == null)
                return;

            command.ChangeEditingNode((string)me.SelectedItem);
        }

        internal void SetSelectedView(FlowDocumentItemAction item)
        {
            try
            {
                // The flag is set inside try, so finally resets it even when the method returns
                // early on a null item.
                _Loading = true;

                if (item == null) return;

                for (int i = 0; i < Items.Count; ++i)
                {
                    // The match is exact. If no item has the name, SelectedIndex stays as it was.
                    if
                    ((string)Items[i] == item.Name)
                    {
                        SelectedIndex = i;
                        break;
                    }
                }
            }
            finally
            {
                _Loading = false;
            }
        }
    }
}
