/*
 * Page that shows the given URL in its WebViewPdf web view, set once in the constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RensaTix.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PdfViewer : ContentPage
    {
        public PdfViewer(string url)
        {
            InitializeComponent();
            WebViewPdf.Source = url;
        }
    }
}
