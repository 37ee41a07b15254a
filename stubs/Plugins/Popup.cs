// Stand-in for Rg.Plugins.Popup and XFComponents.Ext.PopupManager, not served here: one popup
// stack that the stand-in phone (stubs/Device) shows.
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

[assembly: Dependency(typeof(XFComponents.Ext.PopupManager))]

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public static List<PopupPage> Stack { get; } = new List<PopupPage>();
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    public static class NavigationExtension
    {
        public static Task PushPopupAsync(this INavigation navigation, PopupPage page, bool animate = true)
        {
            // The page is only added to one static list shared by every navigation, and the
            // animate flag is ignored, whereas Rg.Plugins.Popup draws the popup above the app.
            PopupPage.Stack.Add(page);
            return Task.CompletedTask;
        }

        public static Task PopPopupAsync(this INavigation navigation, bool animate = true)
        {
            if (PopupPage.Stack.Count > 0)
                PopupPage.Stack.RemoveAt(PopupPage.Stack.Count - 1);
            return Task.CompletedTask;
        }

        public static Task PopAllPopupAsync(this INavigation navigation, bool animate = true)
        {
            PopupPage.Stack.Clear();
            return Task.CompletedTask;
        }
    }
}

namespace XFComponents.Ext
{
    public class PopupManager
    {
        static INavigation Navigation => Application.Current.MainPage.Navigation;

        public Task LoadingPopup(string text) => Navigation.PushPopupAsync(new PopupPage
        {
            Content = new StackLayout { Children = { new Label { Text = text }, new ActivityIndicator { IsRunning = true } } }
        });

        public void ClosePopup() => Navigation.PopPopupAsync();

        public void CloseAllPopup() => Navigation.PopAllPopupAsync();
    }
}
