// Stand-in for Xamarin.FFImageLoading.Forms, AiForms.Effects and Sharpnado.Shades: what the app's XAML sets on
// them is kept; nothing is drawn.
using System;
using System.Windows.Input;
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://sharpnado.com", "Sharpnado.Shades")]

namespace FFImageLoading.Forms
{
    public class CachedImage : View
    {
        /// <summary>
        /// Source is a string here; in FFImageLoading it is an ImageSource, which XAML converts
        /// from a name or address.
        /// </summary>
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(string), typeof(CachedImage));

        /// <summary>The image's name or address.</summary>
        public string Source
        {
            get => (string)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }
    }
}

namespace AiForms.Effects
{
    /// <summary>Attached: a view runs Command with CommandParameter when tapped, while On is true.</summary>
    public static class AddCommand
    {
        public static readonly BindableProperty OnProperty = BindableProperty.Create("On", typeof(bool), typeof(AddCommand));
        public static readonly BindableProperty CommandProperty = BindableProperty.Create("Command", typeof(ICommand), typeof(AddCommand));
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create("CommandParameter", typeof(object), typeof(AddCommand));
        public static readonly BindableProperty EffectColorProperty = BindableProperty.Create("EffectColor", typeof(Color), typeof(AddCommand));
    }

    /// <summary>Attached: the touch feedback a view shows.</summary>
    public static class Feedback
    {
        public static readonly BindableProperty OnProperty = BindableProperty.Create("On", typeof(bool), typeof(Feedback));
        public static readonly BindableProperty EffectColorProperty = BindableProperty.Create("EffectColor", typeof(Color), typeof(Feedback));
    }
}

namespace Sharpnado.Shades
{
    public static class Initializer
    {
        public static void Initialize(Action<string> loggerDelegate = null) { }
    }

    public class Shadows : ContentView
    {
        public static readonly BindableProperty ShadesProperty = BindableProperty.Create(nameof(Shades), typeof(object), typeof(Shadows));

        public object Shades
        {
            get => GetValue(ShadesProperty);
            set => SetValue(ShadesProperty, value);
        }
    }

    public class SingleShade
    {
        public string Offset { get; set; }
        public double Opacity { get; set; }
        public Color Color { get; set; }
        public double BlurRadius { get; set; }
    }
}
