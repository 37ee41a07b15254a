/*
 * Code-behind for the menu page; the exit handler blanks the Session on the shared HTTP helper and
 * replaces the whole main page with a new saved-login list.
 */
using System;
using RensaTix.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RensaTix.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MasterMenu : ContentPage
    {
        public MasterMenu()
        {
            InitializeComponent();
        }

        private void SairClicked(object sender, EventArgs e)
        {
            DependencyService.Get<HttpClientHelper>().Session = "";
            Application.Current.MainPage = new SelecionarUsuario();
        }
    }
}
