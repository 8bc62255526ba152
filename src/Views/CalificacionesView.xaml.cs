/*
 * Code-behind for a Xamarin.Forms page whose layout is defined in XAML and compiled at build time.
 */
using MeldeVik.Helper;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MeldeVik.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CalificacionesView : ContentPage
    {
        public CalificacionesView()
        {
            // Builds the controls declared in the XAML; named elements are null until this call
            // runs.
            InitializeComponent();
        }
    }
}
