// Stand-in for Xamarin.Forms: builds an object from its embedded .xaml at InitializeComponent, no code generation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Xamarin.Forms.Xaml
{
    public interface IMarkupExtension
    {
        object ProvideValue(IServiceProvider serviceProvider);
    }

    /// <summary>
    /// Xamarin.Forms IProvideValueTarget also has TargetProperty, which this stub leaves out.
    /// </summary>
    public interface IProvideValueTarget
    {
        object TargetObject { get; }
    }

    sealed class XamlLoader : IServiceProvider
    {
        static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2009/xaml";
        static readonly Dictionary<string, XElement> Documents = new Dictionary<string, XElement>();
        static readonly HashSet<Assembly> Scanned = new HashSet<Assembly>();

        readonly Element _root;
        readonly Dictionary<string, object> _names;
        readonly List<object> _ancestors;

        XamlLoader(Element root, Dictionary<string, object> names, List<object> ancestors)
        {
            _root = root;
            _names = names;
            _ancestors = ancestors;
        }

        /// <summary>Finds the embedded .xaml whose x:Class is the object's type and builds its tree onto the object.</summary>
        public static void Load(Element root)
        {
            var xaml = Find(root.GetType());
            new XamlLoader(root, new Dictionary<string, object>(), new List<object>()).Fill(root, xaml);
        }

        static XElement Find(Type type)
        {
            lock (Documents)
            {
                if (Scanned.Add(type.Assembly))
                {
                    foreach (var reference in type.Assembly.GetReferencedAssemblies())
                        Assembly.Load(reference);
                    foreach (var name in type.Assembly.GetManifestResourceNames().Where(n => n.EndsWith(".xaml")))
                    {
                        using var stream = type.Assembly.GetManifestResourceStream(name);
                        var element = XDocument.Load(stream).Root;
                        Documents[(string)element.Attribute(X + "Class")] = element;
                    }
                }
                return Documents.TryGetValue(type.FullName, out var xaml)
                    ? xaml
                    : throw new InvalidOperationException($"No embedded XAML has x:Class {type.FullName}");
            }
        }

        void Fill(object target, XElement xaml)
        {
            _ancestors.Add(target);
            if (xaml.Attribute(X + "Name") is XAttribute name)
                _names[name.Value] = target;
            foreach (var attribute in xaml.Attributes().Where(a => !a.IsNamespaceDeclaration && a.Name.Namespace != X))
                Set(target, attribute.Name.Namespace == XNamespace.None
                    ? attribute.Name.LocalName
                    : xaml.GetPrefixOfNamespace(attribute.Name.Namespace) + ":" + attribute.Name.LocalName, attribute.Value, xaml);
            foreach (var child in xaml.Elements())
            {
                var dot = child.Name.LocalName.IndexOf('.');
                if (dot < 0)
                    AddContent(target, Create(child));
                else
                    SetPropertyElement(target, child.Name.LocalName.Substring(dot + 1), child);
            }
            _ancestors.RemoveAt(_ancestors.Count - 1);
        }

        void SetPropertyElement(object target, string member, XElement xaml)
        {
            if (member == "Resources")
            {
                var resources = ResourcesOf(target);
                foreach (var child in xaml.Elements())
                    foreach (var item in child.Name.LocalName == "ResourceDictionary" ? child.Elements() : new[] { child })
                        resources[(string)item.Attribute(X + "Key")] = Create(item);
                return;
            }
            var property = target.GetType().GetProperty(member);
            if (property == null)
                return; // row and column definitions: only drawing reads them
            if (property.CanWrite)
                property.SetValue(target, Create(xaml.Elements().Single()));
            else
                foreach (var child in xaml.Elements())
                    ((IList)property.GetValue(target)).Add(Create(child));
        }

        static void AddContent(object target, object content)
        {
            if (content == null)
                return;
            var name = target.GetType().GetCustomAttribute<ContentPropertyAttribute>(true).Name;
            var property = target.GetType().GetProperty(name);
            if (property.CanWrite)
                property.SetValue(target, content);
            else
                ((IList)property.GetValue(target)).Add(content);
        }

        object Create(XElement xaml)
        {
            var type = ResolveType(xaml.Name.Namespace, xaml.Name.LocalName);
            if (type == typeof(DataTemplate))
            {
                var ancestors = _ancestors.ToList();
                return new DataTemplate(() => new XamlLoader(_root, _names, ancestors).Create(xaml.Elements().Single()));
            }
            if (type == typeof(Setter))
                return CreateSetter(xaml);
            // Only types with a parameterless constructor can be built here; Xamarin.Forms XAML
            // also supports x:Arguments and x:FactoryMethod.
            var created = Activator.CreateInstance(type);
            Fill(created, xaml);
            return created;
        }

        /// <summary>A style's setter; null where its property is one that only drawing reads.</summary>
        Setter CreateSetter(XElement xaml)
        {
            var name = (string)xaml.Attribute("Property");
            var targetType = ResolveTypeName((string)xaml.Parent.Attribute("TargetType"), xaml);
            var property = FindProperty(targetType, name, xaml);
            if (property == null)
                return null;
            var valueElement = xaml.Elements().FirstOrDefault();
            var value = valueElement != null
                ? Create(valueElement.Elements().Single())
                : Parse((string)xaml.Attribute("Value"), xaml, null);
            return new Setter { Property = property, Value = value };
        }

        void Set(object target, string name, string text, XElement xaml)
        {
            var type = target.GetType();
            if (type.GetEvent(name) is EventInfo handled)
            {
                var method = _root.GetType().GetMethod(text, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                handled.AddEventHandler(target, Delegate.CreateDelegate(handled.EventHandlerType, _root, method));
                return;
            }
            var bindable = FindProperty(type, name, xaml);
            var value = Parse(text, xaml, target);
            if (bindable != null && target is BindableObject bindableObject)
            {
                bindableObject.Assign(bindable, value);
                return;
            }
            var property = type.GetProperty(name);
            if (property?.CanWrite != true || value is BindingBase)
                return; // an attribute that only drawing reads
            property.SetValue(target, BindableObject.ConvertTo(value, property.PropertyType));
        }

        /// <summary>The BindableProperty for a name: Owner.Name (attached) or the type's own.</summary>
        BindableProperty FindProperty(Type type, string name, XElement xaml)
        {
            var dot = name.LastIndexOf('.');
            if (dot >= 0)
            {
                type = ResolveTypeName(name.Substring(0, dot), xaml);
                name = name.Substring(dot + 1);
            }
            return type.GetField(name + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)
                ?.GetValue(null) as BindableProperty;
        }

        static ResourceDictionary ResourcesOf(object target) =>
            target is VisualElement element ? element.Resources : (target as Application)?.Resources;

        #region Markup extensions

        object _target;

        object Parse(string text, XElement xaml, object target)
        {
            // Any text starting with a brace is parsed as an extension; the {} escape that
            // Xamarin.Forms XAML uses for literal text is not recognised here.
            if (text == null || !text.StartsWith("{"))
                return text;
            _target = target;
            var position = 0;
            return ParseExtension(text, ref position, xaml);
        }

        object ParseExtension(string text, ref int position, XElement xaml)
        {
            position++;
            var start = position;
            while (text[position] != ' ' && text[position] != '}')
                position++;
            var name = text.Substring(start, position - start);
            var arguments = new List<(string Key, object Value)>();
            while (true)
            {
                while (text[position] == ' ' || text[position] == ',')
                    position++;
                if (text[position] == '}')
                {
                    position++;
                    break;
                }
                string key = null;
                start = position;
                while (text[position] != '=' && text[position] != ',' && text[position] != '}' && text[position] != '{')
                    position++;
                if (text[position] == '=')
                {
                    key = text.Substring(start, position - start).Trim();
                    position++;
                    while (text[position] == ' ')
                        position++;
                    start = position;
                }
                arguments.Add((key, ParseValue(text, ref position, start, xaml)));
            }
            return Provide(name, arguments, xaml);
        }

        object ParseValue(string text, ref int position, int start, XElement xaml)
        {
            if (text[position] == '{')
                return ParseExtension(text, ref position, xaml);
            if (text[position] == '\'')
            {
                var end = text.IndexOf('\'', position + 1);
                var quoted = text.Substring(position + 1, end - position - 1);
                position = end + 1;
                return quoted;
            }
            position = start;
            while (text[position] != ',' && text[position] != '}')
                position++;
            return text.Substring(start, position - start).Trim();
        }

        object Provide(string name, List<(string Key, object Value)> arguments, XElement xaml)
        {
            object Argument(string key) => arguments.FirstOrDefault(a => a.Key == key).Value;
            var positional = (string)Argument(null);
            // Only these four are handled by name; other names, including DynamicResource, x:Type
            // and x:Null, go through the type lookup below, unlike Xamarin.Forms, which provides
            // them all.
            switch (name)
            {
                case "Binding":
                    // Binding keys other than Path, Converter, Mode and Source, such as
                    // ConverterParameter or StringFormat, are dropped here.
                    return new Binding
                    {
                        Path = (string)Argument("Path") ?? positional,
                        Converter = (IValueConverter)Argument("Converter"),
                        Mode = Argument("Mode") is string mode ? Enum.Parse<BindingMode>(mode) : BindingMode.Default,
                        Source = Argument("Source")
                    };
                case "StaticResource":
                    return LookUp(positional);
                case "x:Static":
                    var dot = positional.LastIndexOf('.');
                    var owner = ResolveTypeName(positional.Substring(0, dot), xaml);
                    var member = owner.GetMember(positional.Substring(dot + 1), BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Single();
                    return member is PropertyInfo property ? property.GetValue(null) : ((FieldInfo)member).GetValue(null);
                case "x:Reference":
                    return _names[positional];
            }
            var extension = Activator.CreateInstance(ResolveTypeName(name, xaml));
            foreach (var (key, value) in arguments.Where(a => a.Key != null))
            {
                var property = extension.GetType().GetProperty(key);
                property.SetValue(extension, BindableObject.ConvertTo(value, property.PropertyType));
            }
            return extension is IMarkupExtension markup ? markup.ProvideValue(this) : extension;
        }

        object LookUp(string key)
        {
            for (var i = _ancestors.Count - 1; i >= 0; i--)
                if (ResourcesOf(_ancestors[i]) is ResourceDictionary resources && resources.TryGetValue(key, out var value))
                    return value;
            return Application.Current?.Resources.TryGetValue(key, out var found) == true
                ? found
                : throw new KeyNotFoundException($"StaticResource {key} not found");
        }

        /// <summary>
        /// Only IProvideValueTarget is offered here; Xamarin.Forms also serves services such as
        /// IXamlTypeResolver and IRootObjectProvider to markup extensions.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType) =>
            serviceType == typeof(IProvideValueTarget) ? new ValueTarget(_target) : null;

        sealed class ValueTarget : IProvideValueTarget
        {
            public ValueTarget(object targetObject) => TargetObject = targetObject;

            public object TargetObject { get; }
        }

        #endregion

        #region Types

        static readonly Dictionary<(string, string), Type> Types = new Dictionary<(string, string), Type>();

        static Type ResolveTypeName(string name, XElement xaml)
        {
            var colon = name.IndexOf(':');
            var ns = colon < 0 ? xaml.GetDefaultNamespace() : xaml.GetNamespaceOfPrefix(name.Substring(0, colon));
            return ResolveType(ns, name.Substring(colon + 1));
        }

        /// <summary>A type by XML namespace (clr-namespace, or one an XmlnsDefinition maps) and name, or name + "Extension".</summary>
        static Type ResolveType(XNamespace ns, string name)
        {
            lock (Types)
            {
                if (Types.TryGetValue((ns.NamespaceName, name), out var known))
                    return known;
                var assemblies = AppDomain.CurrentDomain.GetAssemblies();
                var uri = ns.NamespaceName;
                // The assembly= part of a clr-namespace is ignored here and every loaded assembly
                // is searched; Xamarin.Forms uses the named assembly.
                var clrNamespaces = uri.StartsWith("clr-namespace:")
                    ? new[] { uri.Substring("clr-namespace:".Length).Split(';')[0] }
                    : assemblies.SelectMany(a => a.GetCustomAttributes<XmlnsDefinitionAttribute>())
                        .Where(d => d.XmlNamespace == uri).Select(d => d.ClrNamespace).ToArray();
                var type = (from clrNamespace in clrNamespaces
                            from assembly in assemblies
                            from candidate in new[] { name, name + "Extension" }
                            let found = assembly.GetType(clrNamespace + "." + candidate)
                            where found != null
                            select found).FirstOrDefault()
                    ?? throw new InvalidOperationException($"XAML type {uri}:{name} not found");
                return Types[(ns.NamespaceName, name)] = type;
            }
        }

        #endregion
    }
}
