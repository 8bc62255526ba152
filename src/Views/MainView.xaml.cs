/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using MeldeVik.ViewModels;

namespace MeldeVik.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainView : ContentPage
    {
        public MainView()
        {
            // Builds the controls declared in XAML, so named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
