// Stand-in for Mono.Android (the members the head calls) and the Android side of Xamarin.Forms:
// the lifecycle that the stand-in phone (stubs/Device) drives, and a platform that runs off a phone.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }
}

namespace Android.OS
{
    public class Bundle { }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
    }

    public class Activity
    {
        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState) { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }

        // What Android does to the activity; the phone calls these.
        public void PerformCreate(Android.OS.Bundle savedInstanceState) => OnCreate(savedInstanceState);
        public void PerformResume() => OnResume();
        public void PerformPause() => OnPause();
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        Application _application;
        bool _iniciado;

        protected void LoadApplication(Application application) => _application = application;

        protected override void OnResume()
        {
            if (_iniciado) _application.SendResume();
            else _application.SendStart();
            _iniciado = true;
        }

        protected override void OnPause() => _application.SendSleep();
    }
}

namespace Xamarin.Forms
{
    public static class Forms
    {
        static bool _iniciado;

        /// <summary>
        /// The activity and bundle are ignored here and only platform services and a resource
        /// provider are set, whereas Xamarin.Forms on Android uses the activity as its context.
        /// </summary>
        public static void Init(global::Android.App.Activity activity, global::Android.OS.Bundle bundle)
        {
            if (_iniciado) return;
            _iniciado = true;
            Device.PlatformServices = new PhonePlatform(SynchronizationContext.Current);
            DependencyService.Register<ISystemResourcesProvider, PhoneResources>();
        }
    }

    class PhoneResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    class PhonePlatform : IPlatformServices
    {
        readonly SynchronizationContext _mainThread;

        public PhonePlatform(SynchronizationContext mainThread) => _mainThread = mainThread;

        public bool IsInvokeRequired => _mainThread != null && SynchronizationContext.Current != _mainThread;
        public OSAppTheme RequestedTheme => OSAppTheme.Unspecified;
        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action)
        {
            if (_mainThread == null) action();
            else _mainThread.Post(_ => action(), null);
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback) =>
            Task.Delay(interval).ContinueWith(_ => BeginInvokeOnMainThread(() => { if (callback()) StartTimer(interval, callback); }));

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input) =>
            string.Concat(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
        /// <summary>
        /// Every named size gives 14 here, where Xamarin.Forms on Android picks a size per
        /// NamedSize.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;
        public Color GetNamedColor(string name) => Color.Default;
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new HttpClient().GetStreamAsync(uri);
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();
        public Ticker CreateTicker() => throw new NotSupportedException();
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
        /// <summary>
        /// Opening a URI throws here, where Xamarin.Forms on Android starts an activity to view it.
        /// </summary>
        public void OpenUriAction(Uri uri) => throw new NotSupportedException();
        public void QuitApplication() => Environment.Exit(0);
    }
}
