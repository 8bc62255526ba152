/*
 * Code-behind for a tabbed page whose tabs come from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace MeldeVik.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HorarioView : TabbedPage
    {
        public HorarioView()
        {
            // Builds the XAML-declared tabs, so it must run before they are used.
            InitializeComponent();
        }
    }
}
