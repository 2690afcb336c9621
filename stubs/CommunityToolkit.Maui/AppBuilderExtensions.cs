// Stand-in for CommunityToolkit.Maui (not served by the registry): the builder calls and the
// toolkit XAML namespace, with nothing to set up since no platform is there.
using Microsoft.Maui.Hosting;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Behaviors")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Views")]

namespace CommunityToolkit.Maui;

public static class AppBuilderExtensions
{
	public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder) => builder;

	public static MauiAppBuilder UseMauiCommunityToolkitMediaElement(this MauiAppBuilder builder) => builder;
}
