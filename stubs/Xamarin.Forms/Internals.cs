// Stand-in for Xamarin.Forms: the registrar, the log and alerts (Xamarin.Forms.Internals), the platform
// configuration that BaseContentPage sets, and XAML compilation options.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

namespace Xamarin.Forms.Internals
{
    /// <summary>What the platform registered from its assemblies: [Dependency] classes and [ExportRenderer] pairs.</summary>
    public static class Registrar
    {
        static readonly Dictionary<Type, Type> Renderers = new Dictionary<Type, Type>();
        static readonly HashSet<Type> DependencyTypes = new HashSet<Type>();

        public static IEnumerable<Type> Dependencies => DependencyTypes;

        public static void RegisterAll(Assembly assembly)
        {
            foreach (var dependency in assembly.GetCustomAttributes<DependencyAttribute>())
                DependencyTypes.Add(dependency.Implementor);
            foreach (var renderer in assembly.GetCustomAttributes<ExportRendererAttribute>())
                Renderers[renderer.Handler] = renderer.Target;
        }

        public static Type GetRendererType(Type elementType) =>
            Renderers.TryGetValue(elementType, out var renderer) ? renderer : null;
    }

    public abstract class LogListener
    {
        public abstract void Warning(string category, string message);
    }

    /// <summary>Where the device's services say what they did, for whoever shows it.</summary>
    public static class Log
    {
        public static IList<LogListener> Listeners { get; } = new List<LogListener>();

        public static void Warning(string category, string message)
        {
            foreach (var listener in Listeners)
                listener.Warning(category, message);
        }
    }

    public sealed class AlertArguments
    {
        public AlertArguments(string title, string message, string accept, string cancel)
        {
            Title = title;
            Message = message;
            Accept = accept;
            Cancel = cancel;
        }

        /// <summary>What shows alerts and answers them: registered by the platform.</summary>
        public static Action<AlertArguments> Handler { get; set; }

        public string Title { get; }
        public string Message { get; }
        public string Accept { get; }
        public string Cancel { get; }
        public TaskCompletionSource<bool> Result { get; } = new TaskCompletionSource<bool>();
    }
}

namespace Xamarin.Forms
{
    public interface IConfigPlatform { }

    public interface IPlatformElementConfiguration<out TPlatform, out TElement> where TPlatform : IConfigPlatform { }

    sealed class PlatformConfiguration<TPlatform, TElement> : IPlatformElementConfiguration<TPlatform, TElement>
        where TPlatform : IConfigPlatform { }
}

namespace Xamarin.Forms.PlatformConfiguration
{
    public sealed class iOS : IConfigPlatform { }
}

namespace Xamarin.Forms.PlatformConfiguration.iOSSpecific
{
    public static class Page
    {
        /// <summary>iOS only: nothing to do on this platform.</summary>
        public static IPlatformElementConfiguration<iOS, Forms.Page> SetUseSafeArea(
            this IPlatformElementConfiguration<iOS, Forms.Page> config, bool value) => config;
    }
}

namespace Xamarin.Forms.PlatformConfiguration.WindowsSpecific
{
    /// <summary>Windows-only settings: LoadingPage imports this namespace and uses nothing from it.</summary>
    public static class WindowsConfiguration { }
}

namespace Xamarin.Forms.Xaml
{
    public enum XamlCompilationOptions { Compile = 2 }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly)]
    public sealed class XamlCompilationAttribute : Attribute
    {
        public XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions) { }
    }
}
