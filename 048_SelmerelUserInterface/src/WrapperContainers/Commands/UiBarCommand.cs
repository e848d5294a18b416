using Selmerel.Core;
using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.Factory;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Interfaces.Containers;
using System;
using System.Windows;
using System.Windows.Media;
using Selmerel.UserInterface.Interfaces.Wrappers;

namespace Selmerel.UserInterface.WrapperContainers.Commands
{
    /// <summary>
    /// wrapping class for bar command classes but it can be used for for other type of UI
    /// </summary>
    public abstract class UiBarCommand : ISelmerelBarCommand, IBarCommandContainer
    {
        /// <summary>
        /// Constructor to create wrapper instance
        /// </summary>
        protected UiBarCommand(SelmerelCommandType type, string category, string name, string text, int imageIndex = -1)
        {
            Factory = AbstractUiFactory.CreateUiFactoryInstance(UiFactoryTypeCurrent.UiFactoryType);
            CreateWrapperInstance(type, category, name, text, imageIndex);
        }

        /// <summary>
        /// Constructor to create using fully qualified name isntead
        /// of category and name separately
        /// </summary>
        protected UiBarCommand(SelmerelCommandType type, string fullName, string toolTipText = null, int imageIndex = -1)
        {
            var parts = fullName.Split('.');
            if (parts.Length != 2)
                throw new ArgumentException("Full name must be in format Category.Name");

            var category = parts[0];
            var name = parts[1];

            Factory = AbstractUiFactory.CreateUiFactoryInstance(UiFactoryTypeCurrent.UiFactoryType);
            CreateWrapperInstance(type, category, name, toolTipText, imageIndex);
        }

        /// <summary>
        /// Constructor to create wrapper instance using <see cref="ICommand"/>
        /// </summary>
        /// <param name="type"></param>
        /// <param name="command"></param>
        protected UiBarCommand(SelmerelCommandType type, ICommand command)
        {
            Factory = AbstractUiFactory.CreateUiFactoryInstance(UiFactoryTypeCurrent.UiFactoryType);
            CreateWrapperInstance(type, command);
        }

        /// <summary>
        /// wrapper for Command property for other kind of UI
        /// </summary>
        public virtual ICommand Command { get; set; }

        /// <summary>
        /// type of command e.g. button, lable, combobox
        /// </summary>
        protected virtual SelmerelCommandType Type { get; } = SelmerelCommandType.Button;

        /// <summary>
        /// wrapper for CategoryProperty for other kind of UI
        /// </summary>
        public string Category
        {
            get => Wrapper.Category;
            set => Wrapper.Category = value;
        }

        /// <summary>
        /// wrapper for NameProperty for other kind of UI
        /// </summary>
        public string Name => Wrapper.Name;

        /// <summary>
        /// wrapper for TextProperty for other kind of UI
        /// </summary>
        public string Text
        {
            get => Wrapper.Text;
            set => Wrapper.Text = value;
        }

        /// <summary>
        ///  wrapper for EnabledProperty for other kind of UI
        /// </summary>
        public bool Enabled
        {
            get => Wrapper.Enabled;
            set => Wrapper.Enabled = value;
        }

        /// <summary>
        /// wrapper for VisibilityProperty for other kind of UI
        /// </summary>
        public Visibility Visible
        {
            get => Wrapper.Visible;
            set => Wrapper.Visible = value;
        }

        /// <summary>
        /// wrapper for FullName property to get concatenated Category and name for other kind of UI
        /// </summary>
        public string FullName => string.Concat(Category, ".", Name);

        /// <summary>
        /// wrapper for ImageSource property for other kind of UI
        /// </summary>
        public ImageSource Image
        {
            get => Wrapper.Image;
            set => Wrapper.Image = value;
        }

        /// <summary>
        /// wrapper for StayOnClicked property for other kind of UI
        /// </summary>
        public bool StaysOpenOnClick
        {
            get => Wrapper.StaysOpenOnClick;
            set => Wrapper.StaysOpenOnClick = value;
        }

        /// <summary>
        /// wrapper for Tag property for other kind of UI
        /// </summary>
        public object Tag
        {
            get => Wrapper.Tag;
            set => Wrapper.Tag = value;
        }

        /// <summary>
        /// wrapper for tooltip text property for other kind of UI
        /// </summary>
        public virtual string ToolTipText
        {
            get => Wrapper.ToolTipText;
            set => Wrapper.ToolTipText = value;
        }

        /// <summary>
        /// wrapper for ToolTipEnabled property for other kind of UI
        /// </summary>
        public bool ToolTipEnabled
        {
            get => Wrapper.ToolTipEnabled;
            set => Wrapper.ToolTipEnabled = value;
        }

        /// <summary>
        /// wrapper for CanCustomizedCreate property for other kindof UI
        /// </summary>

        public bool CanCustomizeCreate
        {
            get => Wrapper.CanCustomizeCreate;
            set => Wrapper.CanCustomizeCreate = value;
        }

        /// <summary>
        /// wrapper for Keyboard shortcuts property for other kind of UI
        /// </summary>
        public ISelmerelBarKeyboardShortcutCollection KeyboardShortcuts => Wrapper.KeyboardShortcuts;

        /// <summary>
        ///wrapper for any specific control provided by other kind of UI
        /// </summary>
        public ISelmerelBarCommand Wrapper { get; private set; }

        /// <summary>
        /// Creates a command link from the wrapped command and raises an event
        /// with the time taken to create it
        /// </summary>
        public ISelmerelBarCommandLink CreateCommandLink()
        {
            if (Wrapper is UiBarCommand)
            {
                throw new NotImplementedException();
            }
            else
            {
                DateTime start = DateTime.Now;
                var link = Wrapper.CreateCommandLink();
                RaiseEvent(Wrapper, start); // Raise event for derived class
                return link;
            }
        }

        private void RaiseEvent(ISelmerelBarCommand barCommand, DateTime start)
        {
            var e = new global::BarCommandAddedEvent(Wrapper, this.GetType().FullName ?? this.GetType().Name)
            {
                Started = start,
                Ended = DateTime.Now
            };

            JaldaLinContext.EventManager.RaiseEvent(e);
        }

        private void CreateWrapperInstance(SelmerelCommandType type, ICommand command)

        {
            Wrapper = Factory.CreateCommand(type, command);
            if (Wrapper is IIsBarCommandWrapper wrapper)
            {
                wrapper.UiBarCommand = this;
            }
        }

        private void CreateWrapperInstance(SelmerelCommandType type, string category,
            string name, string text = null, int imageIndex = -1)

        {
            Wrapper = Factory.CreateCommand(type, category, name, text, imageIndex);
            if (Wrapper is IIsBarCommandWrapper wrapper)
            {
                wrapper.UiBarCommand = this;
            }
        }

        /// <summary>
        /// wrapper for UI Factory used in creating/wrapping various objects
        /// </summary>
        protected ISelmerelUiFactory Factory { get; }
    }
}
