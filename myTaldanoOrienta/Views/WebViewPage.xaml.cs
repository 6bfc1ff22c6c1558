/*
 * Code-behind for a page whose layout comes from compiled XAML, built on BaseContentPage.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace myTaldanoOrienta.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebViewPage : Controls.BaseContentPage
    {
        public WebViewPage ()
		{
			// Builds the XAML-declared controls; named elements stay null until this runs.
			InitializeComponent ();
        }
    }
}
