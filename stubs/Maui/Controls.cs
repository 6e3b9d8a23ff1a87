// Stand-in for the MAUI Controls views, layouts, pages, templates and resources the app uses. Nothing renders:
// each control keeps its values, and a tapped control raises its event through SendClicked/SendTapped.
using System.Collections.ObjectModel;

namespace Microsoft.Maui.Controls
{
    public enum FontAttributes { None = 0, Bold = 1, Italic = 2 }

    /// <summary>A child list that hands the owner's binding context to each child added, as a MAUI layout does.</summary>
    public class ElementCollection<T> : Collection<T>
    {
        readonly BindableObject owner;
        internal ElementCollection(BindableObject owner) => this.owner = owner;

        /// <summary>
        /// Only inserted children are adopted. A child that is removed, or set through the indexer,
        /// keeps its parent and binding context here, while MAUI clears the parent of a removed
        /// child.
        /// </summary>
        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            owner.Adopt(item);
        }
    }

    [ContentProperty(nameof(Text))]
    public class Label : View
    {
        string text;
        Color textColor;
        FormattedString formattedText;

        public string Text { get => text; set => Set(ref text, value); }
        public Color TextColor { get => textColor; set => Set(ref textColor, value); }
        public double FontSize { get; set; }
        public string FontFamily { get; set; }
        public FontAttributes FontAttributes { get; set; }
        public TextAlignment HorizontalTextAlignment { get; set; }
        public TextAlignment VerticalTextAlignment { get; set; }
        public LineBreakMode LineBreakMode { get; set; }
        public Thickness Padding { get; set; }

        public FormattedString FormattedText
        {
            get => formattedText;
            set
            {
                formattedText = value;
                Adopt(value);
            }
        }

        internal override IEnumerable<BindableObject> LogicalChildren => formattedText == null ? base.LogicalChildren : new[] { formattedText };
    }

    [ContentProperty(nameof(Spans))]
    public class FormattedString : Element
    {
        public FormattedString() => Spans = new ElementCollection<Span>(this);
        public IList<Span> Spans { get; }
        internal override IEnumerable<BindableObject> LogicalChildren => Spans;
    }

    public class Span : Element
    {
        string text;
        public string Text { get => text; set => Set(ref text, value); }
        public Color TextColor { get; set; }
        public double FontSize { get; set; }
    }

    public class Entry : View
    {
        string text;
        public string Text { get => text; set => Set(ref text, value); }
        public string Placeholder { get; set; }
        public bool IsPassword { get; set; }
    }

    public class TimePicker : View
    {
        TimeSpan time;
        public TimeSpan Time { get => time; set => Set(ref time, value); }
        public string Format { get; set; }
    }

    public class ActivityIndicator : View
    {
        bool isRunning;
        public bool IsRunning { get => isRunning; set => Set(ref isRunning, value); }
    }

    [ContentProperty(nameof(Content))]
    public class Border : View
    {
        View content;
        public Brush Stroke { get; set; }
        public Shapes.Shape StrokeShape { get; set; }
        public Thickness Padding { get; set; }

        public View Content
        {
            get => content;
            set
            {
                content = value;
                Adopt(value);
            }
        }

        internal override IEnumerable<BindableObject> LogicalChildren => content == null ? base.LogicalChildren : new[] { content };
    }

    [ContentProperty(nameof(Children))]
    public abstract class Layout : View
    {
        protected Layout() => Children = new ElementCollection<IView>(this);
        public IList<IView> Children { get; }
        public Thickness Padding { get; set; }
        internal override IEnumerable<BindableObject> LogicalChildren => Children.OfType<BindableObject>();
    }

    public class StackLayout : Layout
    {
        public double Spacing { get; set; }
    }

    public class RowDefinition
    {
        public GridLength Height { get; set; } = GridLength.Star;
    }

    public class ColumnDefinition
    {
        public GridLength Width { get; set; } = GridLength.Star;
    }

    public class RowDefinitionCollection : List<RowDefinition> { }
    public class ColumnDefinitionCollection : List<ColumnDefinition> { }

    public class Grid : Layout
    {
        public RowDefinitionCollection RowDefinitions { get; set; } = new RowDefinitionCollection();
        public ColumnDefinitionCollection ColumnDefinitions { get; set; } = new ColumnDefinitionCollection();
        public double RowSpacing { get; set; }

        public static void SetRow(BindableObject bindable, int value) => bindable.AttachedValues["Grid.Row"] = value;
        public static void SetColumn(BindableObject bindable, int value) => bindable.AttachedValues["Grid.Column"] = value;
        public static void SetRowSpan(BindableObject bindable, int value) => bindable.AttachedValues["Grid.RowSpan"] = value;
        public static void SetColumnSpan(BindableObject bindable, int value) => bindable.AttachedValues["Grid.ColumnSpan"] = value;

        public void SetRow(IView view, int row) => SetRow((BindableObject)view, row);
        public void SetColumn(IView view, int column) => SetColumn((BindableObject)view, column);
        public void SetRowSpan(IView view, int span) => SetRowSpan((BindableObject)view, span);
        public void SetColumnSpan(IView view, int span) => SetColumnSpan((BindableObject)view, span);
    }

    [ContentProperty(nameof(Content))]
    public class ContentView : View
    {
        View content;

        public View Content
        {
            get => content;
            set
            {
                content = value;
                Adopt(value);
            }
        }

        internal override IEnumerable<BindableObject> LogicalChildren => content == null ? base.LogicalChildren : new[] { content };
    }

    public class Page : VisualElement
    {
        public string Title { get; set; }
        public ResourceDictionary Resources { get; set; } = new ResourceDictionary();

        protected virtual void OnAppearing() { }
        protected virtual void OnDisappearing() { }

        /// <summary>
        /// This stub calls OnAppearing on every call and raises no Appearing event. MAUI's Page
        /// also raises Appearing and ignores a repeated call while the page is already showing.
        /// </summary>
        public void SendAppearing()
        {
            OnAppearing();
        }

        public void SendDisappearing() => OnDisappearing();
    }

    [ContentProperty(nameof(Content))]
    public class ContentPage : Page
    {
        View content;

        public View Content
        {
            get => content;
            set
            {
                content = value;
                Adopt(value);
            }
        }

        internal override IEnumerable<BindableObject> LogicalChildren => content == null ? base.LogicalChildren : new[] { content };
    }

    public class DataTemplate
    {
        readonly Func<object> loadTemplate;

        public DataTemplate(Func<object> loadTemplate) => this.loadTemplate = loadTemplate;
        public DataTemplate(Type type) : this(() => Activator.CreateInstance(type)) { }

        public object CreateContent() => loadTemplate();
    }

    public class ResourceDictionary : Dictionary<string, object>
    {
        public ICollection<ResourceDictionary> MergedDictionaries { get; } = new List<ResourceDictionary>();

        public new object this[string key]
        {
            get => TryGetValue(key, out var value) ? value : throw new KeyNotFoundException($"The resource '{key}' is not present in the dictionary.");
            set => base[key] = value;
        }

        public new bool TryGetValue(string key, out object value)
        {
            if (base.TryGetValue(key, out value))
            {
                return true;
            }
            foreach (var merged in MergedDictionaries.Reverse())
            {
                if (merged.TryGetValue(key, out value))
                {
                    return true;
                }
            }
            return false;
        }
    }

    public abstract class ImageSource
    {
        public static ImageSource FromStream(Func<Stream> stream) => new StreamImageSource { Stream = stream };
        public static ImageSource FromFile(string file) => new FileImageSource { File = file };
        public static implicit operator ImageSource(string file) => FromFile(file);
    }

    public class StreamImageSource : ImageSource
    {
        public Func<Stream> Stream { get; set; }
    }

    public class FileImageSource : ImageSource
    {
        public string File { get; set; }
    }

    public enum TargetIdiom { Unsupported, Phone, Tablet, Desktop, TV, Watch }

    public static class Device
    {
        /// <summary>The stand-in device is a phone.</summary>
        public static TargetIdiom Idiom { get; set; } = TargetIdiom.Phone;
    }

    public static class DependencyService
    {
        static readonly Dictionary<Type, Type> registered = new Dictionary<Type, Type>();
        static readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

        public static void Register<T, TImpl>() where T : class where TImpl : class, T
        {
            lock (registered)
            {
                registered[typeof(T)] = typeof(TImpl);
                instances.Remove(typeof(T));
            }
        }

        public static T Get<T>() where T : class
        {
            lock (registered)
            {
                if (!instances.TryGetValue(typeof(T), out var instance))
                {
                    instance = registered.TryGetValue(typeof(T), out var type) ? Activator.CreateInstance(type) : null;
                    instances[typeof(T)] = instance;
                }
                return (T)instance;
            }
        }
    }
}

namespace Microsoft.Maui.Controls.Shapes
{
    public abstract class Shape : View { }

    public class RoundRectangle : Shape
    {
        public CornerRadius CornerRadius { get; set; }
    }
}

namespace Microsoft.Maui.ApplicationModel
{
    public enum AppTheme { Unspecified, Light, Dark }
}

namespace Microsoft.Maui.Controls.Xaml
{
    public enum XamlCompilationOptions { Skip = 1, Compile = 2 }

    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class)]
    public sealed class XamlCompilationAttribute : Attribute
    {
        public XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions) => XamlCompilationOptions = xamlCompilationOptions;
        public XamlCompilationOptions XamlCompilationOptions { get; set; }
    }

    /// <summary>Ties an embedded XAML file to its x:Class, as MAUI's build does.</summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class XamlResourceIdAttribute : Attribute
    {
        public XamlResourceIdAttribute(string resourceId, string path, Type type) { ResourceId = resourceId; Path = path; Type = type; }
        public string ResourceId { get; }
        public string Path { get; }
        public Type Type { get; }
    }
}
