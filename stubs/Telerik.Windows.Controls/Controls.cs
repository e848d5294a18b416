// Stand-in for Telerik WPF controls (RadChat conversational UI, buttons, themes), written from the calls this product makes; not the vendor's code.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Telerik.Windows.Controls.ConversationalUI;

[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls")]
[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls.ConversationalUI")]

namespace Telerik.Windows.Controls
{
    public class RadButton : Button { }

    public class RadWatermarkTextBox : TextBox { }

    public abstract class Theme { }
    public class Expression_DarkTheme : Theme { }
    public class VisualStudio2013Theme : Theme { }

    public static class StyleManager
    {
        public static readonly DependencyProperty ThemeProperty =
            DependencyProperty.RegisterAttached("Theme", typeof(Theme), typeof(StyleManager), new PropertyMetadata(null));
        public static void SetTheme(DependencyObject element, Theme theme) => element.SetValue(ThemeProperty, theme);
    }

    public class SendMessageEventArgs : EventArgs
    {
        public SendMessageEventArgs(MessageBase message) { Message = message; }
        public MessageBase Message { get; }
        public bool Handled { get; set; }
    }

    public class RadChat : Control
    {
        public static readonly DependencyProperty InputBoxWatermarkContentProperty =
            DependencyProperty.Register(nameof(InputBoxWatermarkContent), typeof(object), typeof(RadChat), new PropertyMetadata(null));
        public static readonly DependencyProperty TypingIndicatorVisibilityProperty =
            DependencyProperty.Register(nameof(TypingIndicatorVisibility), typeof(Visibility), typeof(RadChat), new PropertyMetadata(Visibility.Collapsed));

        public RadChat()
        {
            var root = new FrameworkElementFactory(typeof(DockPanel));
            var inputRow = new FrameworkElementFactory(typeof(DockPanel));
            inputRow.SetValue(DockPanel.DockProperty, Dock.Bottom);
            var send = new FrameworkElementFactory(typeof(RadButton), "SendButton");
            send.SetValue(DockPanel.DockProperty, Dock.Right);
            send.SetValue(ContentControl.ContentProperty, "Send");
            send.AddHandler(System.Windows.Controls.Primitives.ButtonBase.ClickEvent, new RoutedEventHandler((s, e) => OnSendClicked((FrameworkElement)s)));
            var input = new FrameworkElementFactory(typeof(RadWatermarkTextBox), "PART_InputBox");
            input.SetBinding(FrameworkElement.ToolTipProperty, new System.Windows.Data.Binding(nameof(InputBoxWatermarkContent)) { RelativeSource = System.Windows.Data.RelativeSource.TemplatedParent });
            inputRow.AppendChild(send);
            inputRow.AppendChild(input);
            var typing = new FrameworkElementFactory(typeof(TextBlock));
            typing.SetValue(DockPanel.DockProperty, Dock.Bottom);
            typing.SetValue(TextBlock.TextProperty, "…");
            typing.SetBinding(VisibilityProperty, new System.Windows.Data.Binding(nameof(TypingIndicatorVisibility)) { RelativeSource = System.Windows.Data.RelativeSource.TemplatedParent });
            var scroller = new FrameworkElementFactory(typeof(ScrollViewer));
            var list = new FrameworkElementFactory(typeof(ItemsControl));
            list.SetBinding(ItemsControl.ItemsSourceProperty, new System.Windows.Data.Binding(nameof(MessageListItems)) { RelativeSource = System.Windows.Data.RelativeSource.TemplatedParent });
            scroller.AppendChild(list);
            root.AppendChild(inputRow);
            root.AppendChild(typing);
            root.AppendChild(scroller);
            Template = new ControlTemplate(typeof(RadChat)) { VisualTree = root };
        }

        public Author CurrentAuthor { get; set; }
        public object InputBoxWatermarkContent { get => GetValue(InputBoxWatermarkContentProperty); set => SetValue(InputBoxWatermarkContentProperty, value); }
        public Visibility TypingIndicatorVisibility { get => (Visibility)GetValue(TypingIndicatorVisibilityProperty); set => SetValue(TypingIndicatorVisibilityProperty, value); }
        public ObservableCollection<object> MessageListItems { get; } = new ObservableCollection<object>();
        public ObservableCollection<MessageGroup> MessageGroups { get; } = new ObservableCollection<MessageGroup>();
        public event EventHandler<SendMessageEventArgs> SendMessage;

        public void AddMessage(MessageBase message)
        {
            if (MessageGroups.Count == 0 || MessageGroups[MessageGroups.Count - 1].Author != message.Author)
                MessageGroups.Add(new MessageGroup(message.Author));
            MessageGroups[MessageGroups.Count - 1].Messages.Add(new ReportResultViewModel(message));
            MessageListItems.Add(message);
        }

        public void AddTimeBreak(string text) => MessageListItems.Add(text);

        private void OnSendClicked(FrameworkElement sendButton)
        {
            if (Template?.FindName("PART_InputBox", this) is not TextBox input || string.IsNullOrWhiteSpace(input.Text)) return;
            var e = new SendMessageEventArgs(new TextMessage(CurrentAuthor, input.Text, DateTime.Now));
            input.Clear();
            SendMessage?.Invoke(this, e);
            if (!e.Handled) AddMessage(e.Message);
        }
    }
}

namespace Telerik.Windows.Controls.ConversationalUI
{
    public class Author
    {
        public Author(string name) { Name = name; }
        public string Name { get; }
        public override string ToString() => Name;
    }

    public abstract class MessageBase : INotifyPropertyChanged
    {
        protected MessageBase(Author author, DateTime creationDate) { Author = author; CreationDate = creationDate; }
        public Author Author { get; }
        public DateTime CreationDate { get; }
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    public class TextMessage : MessageBase
    {
        private string text;
        public TextMessage(Author author, string text, DateTime creationDate) : base(author, creationDate) { this.text = text; }
        public string Text { get => text; set { text = value; OnPropertyChanged(nameof(Text)); } }
        public override string ToString() => Text;
    }

    public class ReportResultViewModel
    {
        public ReportResultViewModel(MessageBase message) { Message = message; }
        public MessageBase Message { get; }
    }

    public class MessageGroup
    {
        public MessageGroup(Author author) { Author = author; }
        public Author Author { get; }
        public ObservableCollection<ReportResultViewModel> Messages { get; } = new ObservableCollection<ReportResultViewModel>();
    }
}

namespace Telerik.Licensing { internal static class NamespaceMarker { } }
