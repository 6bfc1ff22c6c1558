/*
 * Code-behind for a XAML-defined page built on BaseContentPage, with its markup compiled at build
 * time.
 */
using myTaldanoOrienta.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.WindowsSpecific;

namespace myTaldanoOrienta.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadingPage : BaseContentPage
    {
        public LoadingPage()
        {
            // Builds the elements declared in the page's XAML; named elements are null until this
            // call runs.
            InitializeComponent();
        }
    }
}
