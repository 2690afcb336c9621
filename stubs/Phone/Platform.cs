// Stand-in for MAUI's platform layer (the Android handlers): every app, window and page gets this
// handler, with no native view behind it. It finishes navigation at once, passes alerts to the
// phone, runs animations to their end at once, and reports the app's Quit().
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.Animations;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Graphics;

namespace Phone;

public sealed class StandInHandler(IMauiContext context, Action quit) : IViewHandler
{
	public const string AlertKey = "Microsoft.Maui.Controls.DisplayAlert";

	/// <summary>The context every handler shares: animations that end at once, and alerts.</summary>
	public static IMauiContext CreateContext(Func<Page, AlertArguments, Task<bool>> alert)
	{
		var services = new ServiceCollection();
		services.AddSingleton<IAnimationManager>(new AnimationManager(new StillTicker()));
		services.AddKeyedSingleton(AlertKey, alert);
		return new MauiContext(services.BuildServiceProvider());
	}

	public IElement? VirtualView { get; private set; }
	IView? IViewHandler.VirtualView => VirtualView as IView;
	public IMauiContext? MauiContext => context;
	public object? PlatformView { get; } = new();
	public bool HasContainer { get; set; }
	public object? ContainerView => null;

	public void SetMauiContext(IMauiContext mauiContext) { }
	public void SetVirtualView(IElement view) => VirtualView = view;
	public void UpdateValue(string property) { }
	public void DisconnectHandler() => VirtualView = null;
	public Size GetDesiredSize(double widthConstraint, double heightConstraint) => Size.Zero;
	public void PlatformArrange(Rect frame) { }

	public void Invoke(string command, object? args)
	{
		if (command == "RequestNavigation" && VirtualView is IStackNavigation stack && args is NavigationRequest request)
			stack.NavigationFinished(request.NavigationStack);
		else if (command == "Terminate")
			quit();
	}

	/// <summary>A ticker whose system animations are off, so each animation ends at once.</summary>
	sealed class StillTicker : Ticker
	{
		public StillTicker() => SystemEnabled = false;
	}
}
