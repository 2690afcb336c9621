/*
 * Sets up the app's root navigation page around the dependency-injected ObjectionPage and ties the
 * accelerometer to the window lifecycle. When the window stops, the stored
 * "AllowBackgroundService" preference decides whether sensor monitoring is halted. When the window
 * is activated, monitoring is restarted at the fastest rate if it is not already running.
 */
using ObjectionApp.Service;
using ObjectionApp.View;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2021/maui/design", "ObjectionApp.NET")]
namespace ObjectionApp
{
    public partial class App : Application
    {
        /// <summary>
        /// ローカルサーバープロパティ
        /// </summary>
        public static LocalHttpServer? LocalServer { get; private set; }

        /// <summary>
        /// Re-read from preferences on every Stopped event, so a change made while the app runs
        /// takes effect at the next stop; the default of false stops the sensor.
        /// </summary>
        private bool AllowBackgroundService;

        public App(IServiceProvider serviceProvider)
        {
            InitializeComponent();

            MainPage = new NavigationPage(serviceProvider.GetRequiredService<ObjectionPage>())
            {
                BarBackground = Color.FromArgb("#0090ff"),
                BarTextColor = Colors.White
            };


        }

        protected override Window CreateWindow(IActivationState? activationState)
        {
            var window = base.CreateWindow(activationState);

            window.Stopped += (s, e) =>
            {
                AllowBackgroundService = Preferences.Get("AllowBackgroundService", false);
                if (!AllowBackgroundService && Accelerometer.Default.IsMonitoring) Accelerometer.Default.Stop();
            };
            window.Activated += (s, e) =>
            {
                // The IsMonitoring guard avoids calling Start on a sensor that is already running,
                // such as when background use kept it on across a stop.
                if (!Accelerometer.Default.IsMonitoring)
                    Accelerometer.Default.Start(SensorSpeed.Fastest); // 端末の向き取得

            };

            return window;
        }



    }
}
