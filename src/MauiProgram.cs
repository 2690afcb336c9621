/*
 * Builds the MAUI application: it sets App as the root, enables the Community Toolkit and its
 * media element, adds fonts and version tracking, then registers services for dependency
 * injection. The singletons give one shared state model, view models, file helper and
 * ObjectionPage for the app's lifetime, while PausePage and SettingsPage are created fresh on each
 * resolution.
 */
using CommunityToolkit.Maui;
using ObjectionApp.Model;
using ObjectionApp.Service;
using ObjectionApp.View;
using ObjectionApp.ViewModel;

namespace ObjectionApp
{
    public static partial class MauiProgram
    {
        public static MauiApp CreateMauiApp()
        {
            var builder = MauiApp.CreateBuilder();
            builder
                .UseMauiApp<App>()
                .UseMauiCommunityToolkit()
                .UseMauiCommunityToolkitMediaElement()
                .ConfigureFonts(MauiServiceConfigurator.Instance.AddAppFonts)
                .ConfigureEssentials(MauiServiceConfigurator.Instance.RegisterEssentials);

            builder.Services.AddSingleton<ObjectionStateModel>();
            builder.Services.AddSingleton<ObjectionViewModel>();
            builder.Services.AddSingleton<PauseViewModel>();
            builder.Services.AddSingleton<FileHelperService>();
            builder.Services.AddSingleton<ObjectionPage>();
            builder.Services.AddTransient<PausePage>();
            builder.Services.AddTransient<SettingsPage>();

            return builder.Build();
        }

        /// <summary>
        /// Its methods are passed to the builder as delegates through the one shared Instance.
        /// </summary>
        private sealed class MauiServiceConfigurator
        {
            public static readonly MauiServiceConfigurator Instance = new();

            internal void AddAppFonts(IFontCollection fonts)
            {
                fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
                fonts.AddFont("OpenSans-Semibold.ttf", "OpenSansSemibold");
            }

            internal void RegisterEssentials(IEssentialsBuilder essentials)
            {
                essentials.UseVersionTracking();
            }
        }
    }
}
