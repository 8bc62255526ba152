/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MeldeVik.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class KardexView : ContentPage
    {
        public KardexView()
        {
            // Builds the XAML-defined controls; named elements exist only after this call.
            InitializeComponent();
        }
    }
}
