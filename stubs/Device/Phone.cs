// The stand-in phone: starts the Android head's launcher activity as Android does, runs the app on
// one thread, prints the screen and takes taps and typing (see README).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Android.App;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace RensaTix.Device
{
    public class Phone : SynchronizationContext
    {
        static readonly Phone Thread = new Phone();
        static readonly BlockingCollection<Action> Queue = new BlockingCollection<Action>();
        static readonly StringBuilder Output = new StringBuilder();
        static int _pending;
        static Activity _activity;
        static Page _mainPage;

        public override void Post(SendOrPostCallback d, object state) => Queue.Add(() => d(state));
        public override void OperationStarted() => Interlocked.Increment(ref _pending);
        public override void OperationCompleted() => Interlocked.Decrement(ref _pending);

        /// <summary>
        /// Every alert is written to the output and answered at once, with true when it has an
        /// accept button, whereas on Android the DisplayAlert task waits until a button is tapped.
        /// </summary>
        static Phone() => MessagingCenter.Subscribe<Page, AlertArguments>(Thread, Page.AlertSignalName, (page, alert) =>
        {
            Output.AppendLine($"alert: {alert.Title}: {alert.Message} [{alert.Accept ?? alert.Cancel}]");
            alert.SetResult(alert.Accept != null);
        });

        /// <summary>Starts the app as Android starts it; returns the first screen.</summary>
        public static string Start(string server = null) => Run(() =>
        {
            Forms.Init(null, null);
            if (server != null) GlobalSettings.WebServerUrl = server;
            var launcher = Assembly.Load("RensaTix.Droid").GetTypes()
                .Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            _activity = (Activity)Activator.CreateInstance(launcher);
            // Android calls OnStart between OnCreate and OnResume; this phone skips it, and the
            // stub FormsAppCompatActivity sends the app's start on the first resume instead.
            _activity.PerformCreate(null);
            _activity.PerformResume();
        });

        /// <summary>Runs one command line; returns the screen once its work has settled.</summary>
        public static string Execute(string line)
        {
            var words = line.Trim().Split(' ', 2);
            var rest = words.Length > 1 ? words[1] : "";
            Output.AppendLine("> " + line);
            return Run(() =>
            {
                switch (words[0])
                {
                    case "tap": Tap(rest); break;
                    case "type":
                        var entryText = rest.Split(' ', 2);
                        Find<Entry>(e => e.AutomationId == entryText[0] || e.Placeholder == entryText[0]).Text = entryText.Length > 1 ? entryText[1] : "";
                        break;
                    case "open": Open(rest); break;
                    case "back":
                        var navigation = Application.Current.MainPage.Navigation;
                        if (navigation.ModalStack.Count == 0) Application.Current.MainPage.SendBackButtonPressed();
                        else if (!navigation.ModalStack.Last().SendBackButtonPressed()) navigation.PopModalAsync();
                        break;
                    case "pause": _activity.PerformPause(); break;
                    case "resume": _activity.PerformResume(); break;
                    default: throw new ArgumentException("unknown command: " + words[0]);
                }
            });
        }

        static string Run(Action action)
        {
            var caller = Current;
            SetSynchronizationContext(Thread);
            Guard(action);
            while (_pending > 0 || Queue.Count > 0)
            {
                // Unlike Android's main looper, which keeps running, this loop stops once nothing
                // is queued or pending, or after 30 seconds with no work arriving.
                if (!Queue.TryTake(out var work, TimeSpan.FromSeconds(30))) break;
                Guard(work);
            }
            SetSynchronizationContext(caller);
            if (Application.Current == null) return Output.ToString(); // the start failed: its error
            // As Android's platform does, a new main page leaves no modal page of the old one.
            if (Application.Current.MainPage != _mainPage)
            {
                _mainPage = Application.Current.MainPage;
                while (_mainPage.Navigation.ModalStack.Count > 0) Guard(() => _mainPage.Navigation.PopModalAsync());
            }
            var screen = Output.ToString();
            Output.Clear();
            var app = Application.Current;
            return screen + string.Concat(new[] { app.MainPage }.Concat(app.MainPage.Navigation.ModalStack).Concat(PopupPage.Stack).Select(p => Show(p, "")));
        }

        static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Output.AppendLine($"error: {e.GetBaseException().GetType().Name}: {e.GetBaseException().Message}"); }
        }

        static string Show(Page page, string role)
        {
            page.IsPlatformEnabled = true;
            var s = $"== {role}{page.Title} ({page.GetType().FullName})\n";
            switch (page)
            {
                case MasterDetailPage md: return s + Show(md.Master, "menu: ") + Show(md.Detail, "detail: ");
                case NavigationPage nav: return s + Show(nav.CurrentPage, role);
            }
            return s + string.Concat(Views(page).Select(Describe).Where(d => d != null).Select(d => d + "\n"));
        }

        static IEnumerable<Element> Views(Page page) => page.ToolbarItems.Cast<Element>()
            .Concat(((IElementController)page).Descendants().Where(e => !(e is Page) && Visible(e)));

        static bool Visible(Element e) => e is Page || (!(e is VisualElement v) || v.IsVisible) && Visible(e.Parent);

        static string Describe(Element e) => e switch
        {
            ToolbarItem t => "toolbar: " + t.Text,
            Entry n => $"entry {n.AutomationId} [{n.Placeholder}]: {(n.IsPassword ? new string('*', n.Text?.Length ?? 0) : n.Text)}",
            Button b => $"button {b.AutomationId}: {b.Text}",
            Label l when l.GestureRecognizers.Count > 0 => "link: " + l.Text,
            Label l when !string.IsNullOrEmpty(l.Text) => "label: " + l.Text,
            ListView v when Rows(v).Count > 0 => string.Join("\n", Rows(v).Select(r => "row: " + r.Text)),
            WebView w => "web: " + (w.Source as UrlWebViewSource)?.Url,
            _ => null
        };

        static List<TextCell> Rows(ListView list) => list.TemplatedItems.Cast<TextCell>().ToList();

        // The pages a person can touch: the modal page, else the main page's (a popup holds nothing to touch).
        static IEnumerable<Page> Top()
        {
            var modals = Application.Current.MainPage.Navigation.ModalStack;
            return modals.Count > 0 ? new[] { modals.Last() } : Unfold(Application.Current.MainPage);
        }

        static IEnumerable<Page> Unfold(Page page) => page switch
        {
            MasterDetailPage md => Unfold(md.Master).Concat(Unfold(md.Detail)),
            NavigationPage nav => Unfold(nav.CurrentPage),
            _ => new[] { page }
        };

        static T Find<T>(Func<T, bool> match) where T : Element =>
            Top().SelectMany(Views).OfType<T>().FirstOrDefault(match) ?? throw new ArgumentException("not on screen");

        static void Tap(string name)
        {
            foreach (var e in Top().SelectMany(Views))
            {
                switch (e)
                {
                    case Button b when b.AutomationId == name || b.Text == name: ((IButtonController)b).SendClicked(); return;
                    case ToolbarItem t when t.AutomationId == name || t.Text == name: ((IMenuItemController)t).Activate(); return;
                    case Label l when l.Text == name && l.GestureRecognizers.Count > 0:
                        foreach (var g in l.GestureRecognizers.OfType<TapGestureRecognizer>()) g.SendTapped(l);
                        return;
                    case ListView v:
                        var rows = Rows(v);
                        var row = rows.FindIndex(r => r.Text == name);
                        if (row < 0) break;
                        ((IListViewController)v).NotifyRowTapped(row, rows[row]);
                        return;
                }
            }
            throw new ArgumentException("not on screen: " + name);
        }

        // A click in the page: Navigating, and unless cancelled the new page and Navigated.
        static void Open(string url)
        {
            var web = Find<WebView>(w => true);
            var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = url }, url);
            ((IWebViewController)web).SendNavigating(navigating);
            if (navigating.Cancel) return;
            ((IElementController)web).SetValueFromRenderer(WebView.SourceProperty, new UrlWebViewSource { Url = url });
            ((IWebViewController)web).SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, web.Source, url, WebNavigationResult.Success));
        }

        static void Main(string[] args)
        {
            var server = Array.IndexOf(args, "--server");
            Console.Write(Start(server >= 0 ? args[server + 1] : null));
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
                if (line.Trim() != "") Console.Write(Execute(line));
        }
    }
}
