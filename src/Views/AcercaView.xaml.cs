/*
 * Xamarin.Forms page whose content is built from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MeldeVik.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AcercaView : ContentPage
    {
        public AcercaView()
        {
            // Creates the XAML-declared controls; they don't exist before this call.
            InitializeComponent();
        }
    }
}
