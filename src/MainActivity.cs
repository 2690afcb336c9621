/*
 * Android launcher activity for the MAUI app; it opens with the splash theme, runs single-top, and
 * handles screen size, orientation, UI mode and density changes itself instead of being recreated.
 */
using Android.App;
using Android.Content.PM;

namespace ObjectionApp
{
    [Activity(Theme = "@style/Maui.SplashTheme", ResizeableActivity = true, MainLauncher = true, LaunchMode = LaunchMode.SingleTop, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize | ConfigChanges.Density)]
    public class MainActivity : MauiAppCompatActivity
    {
    }
}
