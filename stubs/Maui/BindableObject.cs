// Stand-in for MAUI Controls' base classes: BindableObject (binding context passed down the tree, {Binding}),
// Element (parent, name scope), VisualElement and View. Properties are plain CLR properties raising PropertyChanged.
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using Microsoft.Maui.Dispatching;

namespace Microsoft.Maui.Controls
{
    public abstract class BindableObject : INotifyPropertyChanged
    {
        object bindingContext;
        bool bindingContextSet;
        readonly List<Binding> bindings = new List<Binding>();
        internal readonly Dictionary<string, object> AttachedValues = new Dictionary<string, object>();

        public event PropertyChangedEventHandler PropertyChanged;

        public IDispatcher Dispatcher => Dispatching.Dispatcher.GetForCurrentThread();

        public object BindingContext
        {
            get => bindingContext;
            set
            {
                bindingContextSet = value != null;
                ApplyBindingContext(value);
            }
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void OnBindingContextChanged() { }

        /// <summary>The children that take this object's binding context.</summary>
        internal virtual IEnumerable<BindableObject> LogicalChildren => Enumerable.Empty<BindableObject>();

        internal void SetBinding(PropertyInfo property, string path, bool twoWay)
        {
            var binding = new Binding(this, property, path, twoWay);
            bindings.Add(binding);
            binding.Attach(bindingContext);
        }

        /// <summary>Makes this object a new child's parent and hands it the binding context, as MAUI does when a child is added.</summary>
        internal void Adopt(object child)
        {
            if (child is Element element && this is Element parent)
            {
                element.Parent = parent;
            }
            if (child is BindableObject bindable && bindingContext != null)
            {
                bindable.InheritBindingContext(bindingContext);
            }
        }

        internal void InheritBindingContext(object context)
        {
            if (!bindingContextSet)
            {
                ApplyBindingContext(context);
            }
        }

        void ApplyBindingContext(object context)
        {
            if (ReferenceEquals(bindingContext, context))
            {
                return;
            }
            bindingContext = context;
            foreach (var binding in bindings)
            {
                binding.Attach(context);
            }
            foreach (var child in LogicalChildren.ToList())
            {
                child?.InheritBindingContext(context);
            }
            OnBindingContextChanged();
            OnPropertyChanged(nameof(BindingContext));
        }

        protected bool Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        /// <summary>A {Binding Path}: the source's property is copied to the target, and back where two-way.</summary>
        sealed class Binding
        {
            readonly BindableObject target;
            readonly PropertyInfo property;
            readonly string path;
            INotifyPropertyChanged source;
            object context;
            bool pushing;

            public Binding(BindableObject target, PropertyInfo property, string path, bool twoWay)
            {
                this.target = target;
                this.property = property;
                this.path = path;
                if (twoWay)
                {
                    target.PropertyChanged += (s, e) =>
                    {
                        if (!pushing && e.PropertyName == property.Name && context != null)
                        {
                            var sourceProperty = context.GetType().GetProperty(path);
                            if (sourceProperty != null && sourceProperty.CanWrite)
                            {
                                sourceProperty.SetValue(context, Xaml.XamlLoader.ConvertValue(property.GetValue(target), sourceProperty.PropertyType));
                            }
                        }
                    };
                }
            }

            public void Attach(object newContext)
            {
                if (source != null)
                {
                    source.PropertyChanged -= OnSourceChanged;
                }
                context = newContext;
                source = newContext as INotifyPropertyChanged;
                if (source != null)
                {
                    source.PropertyChanged += OnSourceChanged;
                }
                Push();
            }

            void OnSourceChanged(object sender, PropertyChangedEventArgs e)
            {
                if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == path)
                {
                    Push();
                }
            }

            void Push()
            {
                // The path is taken as a single property name, so a dotted path such as
                // "Item.Name" finds nothing and leaves the target unchanged. MAUI follows each
                // part of the path and also applies converters and string formats.
                var sourceProperty = context?.GetType().GetProperty(path);
                if (sourceProperty == null)
                {
                    return;
                }
                pushing = true;
                try
                {
                    property.SetValue(target, Xaml.XamlLoader.ConvertValue(sourceProperty.GetValue(context), property.PropertyType));
                }
                finally
                {
                    pushing = false;
                }
            }
        }
    }

    public class Element : BindableObject
    {
        Dictionary<string, object> names;

        public Element Parent { get; set; }

        internal void SetNameScope(Dictionary<string, object> scope) => names = scope;

        internal object FindByName(string name)
        {
            for (Element element = this; element != null; element = element.Parent)
            {
                if (element.names != null && element.names.TryGetValue(name, out var found))
                {
                    return found;
                }
            }
            return null;
        }
    }

    public static class NameScopeExtensions
    {
        public static T FindByName<T>(this Element element, string name) => (T)element.FindByName(name);
    }

    public class VisualElement : Element, IView
    {
        bool isVisible = true, isEnabled = true, inputTransparent;
        Color backgroundColor;
        Brush background;
        double heightRequest = -1, widthRequest = -1;

        public bool IsVisible { get => isVisible; set => Set(ref isVisible, value); }
        public bool IsEnabled { get => isEnabled; set => Set(ref isEnabled, value); }
        public bool InputTransparent { get => inputTransparent; set => Set(ref inputTransparent, value); }
        public Color BackgroundColor { get => backgroundColor; set => Set(ref backgroundColor, value); }
        public Brush Background { get => background; set => Set(ref background, value); }
        public double HeightRequest { get => heightRequest; set => Set(ref heightRequest, value); }
        public double WidthRequest { get => widthRequest; set => Set(ref widthRequest, value); }

        /// <summary>
        /// This stub only reports IsEnabled and moves no focus, unlike MAUI, where Focus asks the
        /// platform to focus the view.
        /// </summary>
        public bool Focus() => IsEnabled;
    }

    public class View : VisualElement
    {
        public LayoutOptions HorizontalOptions { get; set; }
        public LayoutOptions VerticalOptions { get; set; }
        public Thickness Margin { get; set; }
    }

    public class Brush
    {
        public static implicit operator Brush(Color color) => new SolidColorBrush(color);
    }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color) => Color = color;
        public Color Color { get; }
    }

    public enum LayoutAlignment { Start, Center, End, Fill }

    public struct LayoutOptions
    {
        public LayoutOptions(LayoutAlignment alignment, bool expands) { Alignment = alignment; Expands = expands; }
        public LayoutAlignment Alignment { get; }
        public bool Expands { get; }
        public static readonly LayoutOptions Start = new LayoutOptions(LayoutAlignment.Start, false);
        public static readonly LayoutOptions Center = new LayoutOptions(LayoutAlignment.Center, false);
        public static readonly LayoutOptions End = new LayoutOptions(LayoutAlignment.End, false);
        public static readonly LayoutOptions Fill = new LayoutOptions(LayoutAlignment.Fill, false);
    }

    /// <summary>Names the property that a XAML element's children go to.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name) => Name = name;
        public string Name { get; }
    }
}
