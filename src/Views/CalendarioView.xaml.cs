/*
 * Code-behind for a XAML-compiled content page whose only work is loading its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MeldeVik.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CalendarioView : ContentPage
    {
        public CalendarioView()
        {
            // Builds the controls declared in the page's XAML.
            InitializeComponent();
        }
    }
}
