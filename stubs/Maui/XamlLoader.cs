// Stand-in for MAUI's run-time XAML loading (as when XAML is not compiled): builds the tree of an x:Class's
// embedded XAML by reflection, with its attributes, resources, event handlers and {Binding}s. Attributes that only
// shape the look and that the stand-in controls don't hold are skipped.
using System.Globalization;
using System.Reflection;
using System.Xml.Linq;

namespace Microsoft.Maui.Controls.Xaml
{
    public static class Extensions
    {
        public static TXaml LoadFromXaml<TXaml>(this TXaml view, Type callingType)
        {
            var id = callingType.Assembly.GetCustomAttributes<XamlResourceIdAttribute>().First(a => a.Type == callingType);
            XamlLoader.Load(view, callingType.Assembly, id.ResourceId);
            return view;
        }
    }

    public static class XamlLoader
    {
        const string MauiNamespace = "http://schemas.microsoft.com/dotnet/2021/maui";
        const string XamlNamespace = "http://schemas.microsoft.com/winfx/2009/xaml";
        static readonly string[] MauiClrNamespaces = { "Microsoft.Maui.Controls", "Microsoft.Maui.Controls.Shapes", "Microsoft.Maui.Graphics", "Microsoft.Maui" };

        sealed class Context
        {
            public object Root;
            public Assembly Assembly;
            public string ResourceId;
            public Dictionary<string, object> Names = new Dictionary<string, object>();
        }

        internal static void Load(object root, Assembly assembly, string resourceId)
        {
            var context = new Context { Root = root, Assembly = assembly, ResourceId = resourceId };
            Populate(root, ReadXaml(assembly, resourceId).Root, context);
            (root as Element)?.SetNameScope(context.Names);
        }

        static XDocument ReadXaml(Assembly assembly, string resourceId)
        {
            using var stream = assembly.GetManifestResourceStream(resourceId) ?? throw new FileNotFoundException($"XAML resource '{resourceId}' not found");
            return XDocument.Load(stream);
        }

        static void Populate(object target, XElement element, Context context)
        {
            foreach (var attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                if (attribute.Name.Namespace == XamlNamespace)
                {
                    if (attribute.Name.LocalName == "Name")
                    {
                        context.Names[attribute.Value] = target;
                    }
                    continue;
                }
                string name = attribute.Name.LocalName;
                int dot = name.IndexOf('.');
                if (dot > 0)
                {
                    SetAttached(target, attribute.Name.Namespace == System.Xml.Linq.XNamespace.None ? MauiNamespace : attribute.Name.NamespaceName, name.Substring(0, dot), name.Substring(dot + 1), attribute.Value, context);
                }
                else
                {
                    SetMember(target, element, name, attribute.Value, context);
                }
            }

            foreach (var child in element.Elements())
            {
                string local = child.Name.LocalName;
                int dot = local.IndexOf('.');
                if (dot > 0)
                {
                    var owner = ResolveType(child.Name.Namespace.NamespaceName, local.Substring(0, dot), context);
                    var property = owner != null && owner.IsInstanceOfType(target) ? FindProperty(target.GetType(), local.Substring(dot + 1)) : null;
                    if (property != null)
                    {
                        SetPropertyElement(target, property, child, context);
                    }
                    continue;
                }
                var value = Create(child, context);
                if (value != null)
                {
                    AddContent(target, value, child.Attribute(XName.Get("Key", XamlNamespace))?.Value);
                }
            }
        }

        static void SetPropertyElement(object target, PropertyInfo property, XElement element, Context context)
        {
            var values = element.Elements().Select(e => Create(e, context)).Where(v => v != null).ToList();
            if (values.Count == 1 && (property.CanWrite && ConvertValue(values[0], property.PropertyType) is { } single))
            {
                property.SetValue(target, single);
                return;
            }
            var collection = property.GetValue(target);
            foreach (var value in values)
            {
                AddToCollection(collection, value);
            }
        }

        static void AddContent(object target, object value, string key)
        {
            if (target is ResourceDictionary dictionary)
            {
                dictionary[key] = value;
                return;
            }
            var name = target.GetType().GetCustomAttribute<ContentPropertyAttribute>(true)?.Name;
            var property = name == null ? null : FindProperty(target.GetType(), name);
            if (property == null)
            {
                return;
            }
            if (property.CanWrite && ConvertValue(value, property.PropertyType) is { } converted)
            {
                property.SetValue(target, converted);
            }
            else
            {
                AddToCollection(property.GetValue(target), value);
            }
        }

        static void AddToCollection(object collection, object value)
        {
            var add = collection?.GetType().GetMethods().FirstOrDefault(m => m.Name == "Add" && m.GetParameters().Length == 1);
            if (add != null && ConvertValue(value, add.GetParameters()[0].ParameterType) is { } item)
            {
                add.Invoke(collection, new[] { item });
            }
        }

        static object Create(XElement element, Context context)
        {
            var type = ResolveType(element.Name.NamespaceName, element.Name.LocalName, context);
            // An element whose type can't be resolved yields null and is dropped with its whole
            // subtree, where MAUI's XAML loader throws a XamlParseException.
            if (type == null)
            {
                return null;
            }
            if (type == typeof(DataTemplate))
            {
                var content = element.Elements().First();
                // the template's content is built each time it is used, with its own name scope
                return new DataTemplate(() => Create(content, new Context { Root = context.Root, Assembly = context.Assembly, ResourceId = context.ResourceId }));
            }
            if (!element.HasElements && !string.IsNullOrWhiteSpace(element.Value) && ConvertString(element.Value.Trim(), type) is { } simple)
            {
                return simple;
            }
            var instance = Activator.CreateInstance(type);
            Populate(instance, element, context);
            return instance;
        }

        static void SetAttached(object target, string xmlNamespace, string ownerName, string propertyName, string value, Context context)
        {
            var owner = ResolveType(xmlNamespace, ownerName, context);
            var setter = owner?.GetMethods(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(m => m.Name == "Set" + propertyName && m.GetParameters().Length == 2);
            if (setter != null && ConvertString(value, setter.GetParameters()[1].ParameterType) is { } converted)
            {
                setter.Invoke(null, new[] { target, converted });
            }
        }

        static void SetMember(object target, XElement element, string name, string value, Context context)
        {
            var type = target.GetType();
            var eventInfo = type.GetEvent(name);
            if (eventInfo != null)
            {
                var handler = context.Root.GetType().GetMethod(value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    ?? throw new MissingMethodException(context.Root.GetType().Name, value);
                eventInfo.AddEventHandler(target, Delegate.CreateDelegate(eventInfo.EventHandlerType, context.Root, handler));
                return;
            }
            if (target is ResourceDictionary dictionary && name == "Source")
            {
                string path = Path.GetFullPath(Path.Combine("/", Path.GetDirectoryName(context.ResourceId) ?? "", value)).TrimStart('/');
                Populate(dictionary, ReadXaml(context.Assembly, path).Root, new Context { Root = dictionary, Assembly = context.Assembly, ResourceId = path });
                return;
            }
            var property = FindProperty(type, name);
            // A member the target lacks or can't write is skipped without error, whereas MAUI
            // throws a XamlParseException for it.
            if (property == null || !property.CanWrite)
            {
                return;
            }
            object converted;
            if (value.StartsWith("{") && value.EndsWith("}"))
            {
                var parts = value.Trim('{', '}').Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
                string argument = parts.Length > 1 ? parts[1].Trim() : "";
                // Only these three markup extensions are read; any other, such as DynamicResource
                // or x:Static, leaves the property at its default, unlike MAUI, which evaluates
                // them.
                switch (parts[0])
                {
                    case "Binding":
                        // Only the path is kept: Mode, Converter and any other setting after the
                        // first comma are dropped, unlike MAUI, which applies them.
                        string path = argument.StartsWith("Path=") ? argument.Substring(5) : argument;
                        bool twoWay = (target is TimePicker && name == nameof(TimePicker.Time)) || (target is Entry && name == nameof(Entry.Text));
                        ((BindableObject)target).SetBinding(property, path.Split(',')[0].Trim(), twoWay);
                        return;
                    case "StaticResource":
                        converted = ConvertValue(FindResource(argument, context), property.PropertyType);
                        break;
                    case "DataTemplate":
                        var colon = argument.Split(':');
                        converted = new DataTemplate(ResolveType(colon.Length > 1 ? element.GetNamespaceOfPrefix(colon[0])?.NamespaceName : MauiNamespace, colon[^1], context));
                        break;
                    default:
                        return;
                }
            }
            else
            {
                converted = ConvertString(value, property.PropertyType);
            }
            if (converted != null)
            {
                property.SetValue(target, converted);
            }
        }

        /// <summary>
        /// Looks only in the root page's or root dictionary's resources and then the application's,
        /// not in the resources of the element's other ancestors as MAUI does.
        /// </summary>
        static object FindResource(string key, Context context)
        {
            if (context.Root is Page { Resources: { } pageResources } && pageResources.TryGetValue(key, out var local))
            {
                return local;
            }
            if (context.Root is ResourceDictionary rootDictionary && rootDictionary.TryGetValue(key, out var own))
            {
                return own;
            }
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var found))
            {
                return found;
            }
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }

        static PropertyInfo FindProperty(Type type, string name)
        {
            for (var current = type; current != null; current = current.BaseType)
            {
                var property = current.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (property != null)
                {
                    return property;
                }
            }
            return null;
        }

        static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();

        static Type ResolveType(string xmlNamespace, string name, Context context)
        {
            // The assembly= part of a clr-namespace is ignored: the type is looked up by full name
            // in this XAML's assembly, then this one, then the one holding Color, then every
            // loaded assembly.
            string[] clrNamespaces = xmlNamespace == MauiNamespace ? MauiClrNamespaces
                : xmlNamespace.StartsWith("clr-namespace:") ? new[] { xmlNamespace.Substring(14).Split(';')[0] }
                : Array.Empty<string>();
            foreach (var clrNamespace in clrNamespaces)
            {
                string fullName = clrNamespace + "." + name;
                lock (typeCache)
                {
                    if (!typeCache.TryGetValue(fullName, out var type))
                    {
                        type = new[] { context.Assembly, typeof(XamlLoader).Assembly, typeof(Color).Assembly }
                            .Concat(AppDomain.CurrentDomain.GetAssemblies())
                            .Select(a => a.GetType(fullName)).FirstOrDefault(t => t != null);
                        typeCache[fullName] = type;
                    }
                    if (type != null)
                    {
                        return type;
                    }
                }
            }
            return null;
        }

        /// <summary>Converts a value to a property's type: as it is, through an implicit operator, or from its text.</summary>
        public static object ConvertValue(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
            {
                return value;
            }
            if (value is string text)
            {
                return ConvertString(text, type);
            }
            var target = Nullable.GetUnderlyingType(type) ?? type;
            var implicitOperator = target.GetMethods(BindingFlags.Public | BindingFlags.Static)
                .Concat(value.GetType().GetMethods(BindingFlags.Public | BindingFlags.Static))
                .FirstOrDefault(m => m.Name == "op_Implicit" && target.IsAssignableFrom(m.ReturnType) && m.GetParameters()[0].ParameterType.IsInstanceOfType(value));
            if (implicitOperator != null)
            {
                return implicitOperator.Invoke(null, new[] { value });
            }
            if (type == typeof(string))
            {
                return value.ToString();
            }
            try
            {
                return System.Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return null;
            }
        }

        static object ConvertString(string text, Type type)
        {
            var target = Nullable.GetUnderlyingType(type) ?? type;
            double[] numbers() => text.Split(',').Select(n => double.Parse(n, CultureInfo.InvariantCulture)).ToArray();
            try
            {
                // Types not listed below, and text that fails to parse, give null, so the property
                // keeps its default; MAUI instead converts through the type's converter and throws
                // on text it can't read.
                if (target == typeof(string) || target == typeof(object)) return text;
                if (target.IsEnum) return Enum.Parse(target, text, true);
                if (target == typeof(bool)) return bool.Parse(text);
                if (target == typeof(int)) return int.Parse(text, CultureInfo.InvariantCulture);
                if (target == typeof(double)) return double.Parse(text, CultureInfo.InvariantCulture);
                if (target == typeof(TimeSpan)) return TimeSpan.Parse(text, CultureInfo.InvariantCulture);
                if (target == typeof(Color)) return Color.Parse(text);
                if (target == typeof(Brush)) return new SolidColorBrush(Color.Parse(text));
                // Only the first number is used, so "4,0,0,4" gives 4 on every corner, where MAUI
                // reads four values and sets each corner on its own.
                if (target == typeof(CornerRadius)) return new CornerRadius(numbers()[0]);
                if (target == typeof(ImageSource)) return ImageSource.FromFile(text);
                if (target == typeof(LayoutOptions)) return typeof(LayoutOptions).GetField(text).GetValue(null);
                if (target == typeof(Thickness))
                {
                    var n = numbers();
                    return n.Length == 1 ? new Thickness(n[0]) : n.Length == 2 ? new Thickness(n[0], n[1]) : new Thickness(n[0], n[1], n[2], n[3]);
                }
                if (target == typeof(GridLength)) return ParseGridLength(text);
                if (target == typeof(RowDefinitionCollection))
                {
                    var rows = new RowDefinitionCollection();
                    rows.AddRange(text.Split(',').Select(t => new RowDefinition { Height = ParseGridLength(t) }));
                    return rows;
                }
                if (target == typeof(ColumnDefinitionCollection))
                {
                    var columns = new ColumnDefinitionCollection();
                    columns.AddRange(text.Split(',').Select(t => new ColumnDefinition { Width = ParseGridLength(t) }));
                    return columns;
                }
            }
            catch (Exception ex) when (ex is FormatException or ArgumentException or NullReferenceException or OverflowException)
            {
                // a look-only value the stand-in can't read, such as a named font size
            }
            return null;
        }

        static GridLength ParseGridLength(string text)
        {
            text = text.Trim();
            if (text.Equals("Auto", StringComparison.OrdinalIgnoreCase)) return GridLength.Auto;
            if (text.EndsWith("*")) return new GridLength(text == "*" ? 1 : double.Parse(text.TrimEnd('*'), CultureInfo.InvariantCulture), GridUnitType.Star);
            return new GridLength(double.Parse(text, CultureInfo.InvariantCulture));
        }
    }
}
