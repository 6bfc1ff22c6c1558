/*
 * Home screen page whose layout comes from its XAML, compiled ahead of time and loaded when
 * constructed.
 */
using myTaldanoOrienta.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace myTaldanoOrienta.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : BaseContentPage
    {
        public HomePage()
        {
            // Named XAML elements stay null until this call builds them.
            InitializeComponent();
        }
    }
}
