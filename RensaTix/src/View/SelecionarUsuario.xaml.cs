/*
 * Lists the saved logins, read from the SQLite table once in the constructor, so rows added later
 * show only on a newly built page. Tapping a row signs in through a fresh LoginViewModel with that
 * row's stored Usuario and Senha, and the add button pushes the Login page modally.
 */
using System;
using RensaTix.Helpers;
using RensaTix.Models;
using RensaTix.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RensaTix.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelecionarUsuario : ContentPage
    {
        public SelecionarUsuario()
        {
            InitializeComponent();
            ListaUsuarios.ItemsSource = DatabaseHelper.GetConnection().Table<UsuarioLoginModel>().ToList();
        }

        private async void UsuarioTapped(object sender, ItemTappedEventArgs e)
        {
            var login = (UsuarioLoginModel)e.Item;
            await new LoginViewModel { Usuario = login.Usuario, Senha = login.Senha }.Logar();
        }

        private async void AdicionarUsuarioClicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new Login());
        }
    }
}
