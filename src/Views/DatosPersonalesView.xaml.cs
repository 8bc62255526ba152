/*
 * Xamarin.Forms page whose content comes entirely from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MeldeVik.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DatosPersonalesView : ContentPage
    {
        public DatosPersonalesView()
        {
            // Builds the XAML controls; named elements exist only afterward.
            InitializeComponent();
        }
    }
}
