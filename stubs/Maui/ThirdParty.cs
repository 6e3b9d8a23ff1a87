// Stand-in for the parts of Syncfusion.Maui (buttons, popup, text input layout, licensing), MR.Gestures and
// CommunityToolkit.Maui that the app uses. Nothing renders; a popup's content is made from its template when shown.
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Hosting;

namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        /// <summary>The stand-in cannot check a key, so none is taken as valid: the app runs unlicensed.</summary>
        public static bool IsLicensed { get; private set; }

        public static void RegisterLicense(string licenseKey) => IsLicensed = false;
    }
}

namespace Syncfusion.Maui.Core.Hosting
{
    public static class AppHostBuilderExtensions
    {
        public static MauiAppBuilder ConfigureSyncfusionCore(this MauiAppBuilder builder) => builder;
    }
}

namespace Syncfusion.Maui.Core
{
    [ContentProperty(nameof(Content))]
    public class SfTextInputLayout : ContentView
    {
        View trailingView;
        public string HelperText { get; set; }
        public Brush Stroke { get; set; }
        public Color ContainerBackground { get; set; }

        public View TrailingView
        {
            get => trailingView;
            set
            {
                trailingView = value;
                Adopt(value);
            }
        }

        internal override IEnumerable<BindableObject> LogicalChildren => trailingView == null ? base.LogicalChildren : base.LogicalChildren.Append(trailingView);
    }
}

namespace Syncfusion.Maui.Buttons
{
    public class SfButton : View
    {
        string text;
        Color textColor;
        Brush stroke;
        double strokeThickness;

        public string Text { get => text; set => Set(ref text, value); }
        public Color TextColor { get => textColor; set => Set(ref textColor, value); }
        public Brush Stroke { get => stroke; set => Set(ref stroke, value); }
        public double StrokeThickness { get => strokeThickness; set => Set(ref strokeThickness, value); }
        public double FontSize { get; set; }
        public string FontFamily { get; set; }
        public FontAttributes FontAttributes { get; set; }
        public CornerRadius CornerRadius { get; set; }
        public Thickness Padding { get; set; }
        public ImageSource ImageSource { get; set; }

        public event EventHandler<EventArgs> Clicked;

        /// <summary>A tap on the button: raises Clicked while it is enabled.</summary>
        public void SendClicked()
        {
            if (IsEnabled)
            {
                Clicked?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}

namespace Syncfusion.Maui.Popup
{
    public enum PopupAutoSizeMode { None, Height, Width, Both }

    public class PopupStyle
    {
        public CornerRadius CornerRadius { get; set; }
    }

    public class SfPopup : View
    {
        static readonly List<SfPopup> openPopups = new List<SfPopup>();
        bool isOpen;
        View content;

        /// <summary>The popups showing on the stand-in screen, last shown last.</summary>
        public static IReadOnlyList<SfPopup> OpenPopups
        {
            get { lock (openPopups) return openPopups.ToList(); }
        }

        public DataTemplate ContentTemplate { get; set; }
        public PopupStyle PopupStyle { get; set; } = new PopupStyle();
        public PopupAutoSizeMode AutoSizeMode { get; set; }
        public bool ShowFooter { get; set; }
        public bool ShowHeader { get; set; }

        /// <summary>The content made from ContentTemplate when the popup shows.</summary>
        public View Content => content;

        public bool IsOpen
        {
            get => isOpen;
            set
            {
                if (value && content == null && ContentTemplate != null)
                {
                    content = ContentTemplate.CreateContent() as View;
                    Adopt(content);
                }
                lock (openPopups)
                {
                    openPopups.Remove(this);
                    if (value) openPopups.Add(this);
                }
                Set(ref isOpen, value);
            }
        }

        public void Show(bool isFullScreen = false) => IsOpen = true;
        public void Show(double x, double y) => IsOpen = true;
        public void Dismiss() => IsOpen = false;

        internal override IEnumerable<BindableObject> LogicalChildren => content == null ? base.LogicalChildren : new[] { content };
    }
}

namespace MR.Gestures
{
    public class TapEventArgs : EventArgs { }

    public static class AppHostBuilderExtensions
    {
        public static MauiAppBuilder ConfigureMRGestures(this MauiAppBuilder builder) => builder;
    }

    public class Label : Microsoft.Maui.Controls.Label
    {
        public event EventHandler<TapEventArgs> Tapped;
        /// <summary>A tap on the element: raises Tapped while it is enabled.</summary>
        public void SendTapped() { if (IsEnabled) Tapped?.Invoke(this, new TapEventArgs()); }
    }

    public class Border : Microsoft.Maui.Controls.Border
    {
        public event EventHandler<TapEventArgs> Tapped;
        /// <summary>A tap on the element: raises Tapped while it is enabled.</summary>
        public void SendTapped() { if (IsEnabled) Tapped?.Invoke(this, new TapEventArgs()); }
    }

    public class StackLayout : Microsoft.Maui.Controls.StackLayout
    {
        public event EventHandler<TapEventArgs> Tapped;
        /// <summary>A tap on the element: raises Tapped while it is enabled.</summary>
        public void SendTapped() { if (IsEnabled) Tapped?.Invoke(this, new TapEventArgs()); }
    }
}

namespace CommunityToolkit.Maui
{
    public static class AppBuilderExtensions
    {
        public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder) => builder;
    }
}

namespace CommunityToolkit.Maui.Extensions
{
    /// <summary>The toolkit's extensions namespace, which the app imports.</summary>
    public static class ColorAnimationExtensions { }
}
