/*
 * App shows this page when stored credentials or data are missing, or loading fails.
 */
using Xamarin.Essentials;
using Xamarin.Forms;

using MeldeVik.ViewModels;
using MeldeVik.Models;

namespace MeldeVik
{
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            InitializeComponent();
        }
    }
}
