/*
 * Android application class that hands startup to MauiProgram.CreateMauiApp; the handle and
 * ownership constructor is the one the Android runtime uses.
 */
using Android.App;
using Android.Runtime;

namespace ObjectionApp
{
    [Application]
    public class MainApplication : MauiApplication
    {
        public MainApplication(IntPtr handle, JniHandleOwnership ownership)
            : base(handle, ownership)
        {
        }

        protected override MauiApp CreateMauiApp() => MauiProgram.CreateMauiApp();
    }
}
