// Stand-in for DevExpress's WPF controls (DevExpress.Xpf.*), which no registry serves: each type
// is the plain WPF control nearest to it, with only the members that DorveTor uses.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/core", "DevExpress.Xpf.Core")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/bars", "DevExpress.Xpf.Bars")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/editors", "DevExpress.Xpf.Editors")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/layoutcontrol", "DevExpress.Xpf.LayoutControl")]

namespace DevExpress.Xpf.Core
{
    public static class ThemeManager
    {
        /// <summary>The theme's name is kept; the plain controls have one look only.</summary>
        public static string ApplicationThemeName { get; set; }
    }

    public class SimpleButton : Button
    {
    }
}

namespace DevExpress.Xpf.Bars
{
    public enum BarItemAlignment
    {
        Default,
        Far
    }

    public class ItemClickEventArgs : RoutedEventArgs
    {
    }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class MainMenuControl : Menu
    {
    }

    public class ToolBarControl : ToolBar
    {
        public bool AllowCustomizationMenu { get; set; }

        public bool ShowDragWidget { get; set; }
    }

    /// <summary>A menu entry: its Content is the MenuItem's header, a click raises ItemClick.</summary>
    public class BarButtonItem : MenuItem
    {
        public event ItemClickEventHandler ItemClick;

        public object Content
        {
            get => Header;
            set => Header = value;
        }

        public BarItemAlignment Alignment { get; set; }

        protected override void OnClick()
        {
            base.OnClick();
            ItemClick?.Invoke(this, new ItemClickEventArgs());
        }
    }

    /// <summary>A menu entry that holds other items.</summary>
    public class BarSubItem : BarButtonItem
    {
    }
}

namespace DevExpress.Xpf.Editors
{
    public class EditValueChangedEventArgs : RoutedEventArgs
    {
    }

    public delegate void EditValueChangedEventHandler(object sender, EditValueChangedEventArgs e);

    public class TextEdit : TextBox
    {
        public event EditValueChangedEventHandler EditValueChanged;

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            EditValueChanged?.Invoke(this, new EditValueChangedEventArgs());
        }
    }

    /// <summary>A PasswordBox (which is sealed) inside a ContentControl, so that it masks what is typed.</summary>
    public class PasswordBoxEdit : ContentControl
    {
        private readonly PasswordBox passwordBox = new PasswordBox();

        public PasswordBoxEdit()
        {
            passwordBox.SetBinding(BackgroundProperty, new Binding(nameof(Background)) { Source = this });
            Content = passwordBox;
        }

        public string Text
        {
            get => passwordBox.Password;
            set => passwordBox.Password = value;
        }

        public bool IsReadOnly
        {
            get => !passwordBox.IsHitTestVisible;
            set => passwordBox.IsHitTestVisible = passwordBox.Focusable = !value;
        }
    }

    public class CheckEdit : CheckBox
    {
    }
}

namespace DevExpress.Xpf.LayoutControl
{
    public enum LayoutGroupView
    {
        Group,
        GroupBox
    }

    public class LayoutControl : StackPanel
    {
    }

    /// <summary>A StackPanel whose Header, when given, stands above its items.</summary>
    public class LayoutGroup : StackPanel
    {
        private object header;

        public LayoutGroupView View { get; set; }

        public object Header
        {
            get => header;
            set
            {
                header = value;
                Children.Insert(0, new ContentControl { Content = value, FontWeight = FontWeights.Bold });
            }
        }
    }

    /// <summary>One control with its Label shown as the header.</summary>
    public class LayoutItem : HeaderedContentControl
    {
        public object Label
        {
            get => Header;
            set => Header = value;
        }
    }
}
