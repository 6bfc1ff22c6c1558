/*
 * Code-behind for a XAML page that is compiled at build time and built on the shared base page.
 */
using Xamarin.Forms.Xaml;

namespace myTaldanoOrienta.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailedNewsPage : Controls.BaseContentPage
    {
        public DetailedNewsPage()
        {
            // Creates the controls declared in the XAML, so named elements stay null until this
            // runs.
            InitializeComponent();
        }
    }
}
