/*
 * Loads its compiled XAML layout and reports a Google Analytics screen view, named after the
 * class, whenever the page appears.
 */
using Plugin.GoogleAnalytics;
using myTaldanoOrienta.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace myTaldanoOrienta.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StudiesPage : BaseContentPage
    {
        public StudiesPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The null-conditional calls skip reporting silently when no analytics instance or
            // tracker exists.
            GoogleAnalytics.Current?.Tracker?.SendView(nameof(StudiesPage));
        }
    }
}
