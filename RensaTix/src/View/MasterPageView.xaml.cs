/*
 * Builds the root master-detail page: a menu pane, and a detail navigation stack that starts on a
 * WebView under a blue bar with white text.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RensaTix.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MasterPageView : Xamarin.Forms.MasterDetailPage
    {
        public MasterPageView()
        {
            // No Source is set on this WebView here, so it opens empty.
            var myHome = new NavigationPage(new WebView())
            {
                BarBackgroundColor = Color.FromHex("#3b63a8"),
                BarTextColor = Color.White
            };
            Master = new MasterMenu();
            Detail = myHome;
            InitializeComponent();
        }
    }
}
