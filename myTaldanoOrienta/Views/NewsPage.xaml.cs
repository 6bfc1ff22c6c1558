/*
 * Code-behind for a compiled XAML page that builds its layout and reports a screen view to Google
 * Analytics whenever the page appears.
 */
using myTaldanoOrienta.Controls;
using Plugin.GoogleAnalytics;
using Xamarin.Forms.Xaml;

namespace myTaldanoOrienta.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsPage : BaseContentPage
    {
        public NewsPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing() 
        {
            base.OnAppearing();

            // The null-conditional operators skip the report when analytics or its tracker is null
            // instead of throwing.
            GoogleAnalytics.Current?.Tracker?.SendView("NewsPage");
        }
    }
}
