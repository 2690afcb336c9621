// The stand-in phone: does the host's part the way MainApplication does on Android. It installs
// the device stand-ins, starts the app through MauiProgram.CreateMauiApp(), gives it a window and
// handlers, and acts on typed commands on the app's thread.
using System.Globalization;
using System.Reflection;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Storage;
using ObjectionApp;

namespace Phone;

public sealed class StandInPhone : IDisposable
{
	readonly AppThread thread = new();
	readonly TypedAccelerometer accelerometer = new();
	readonly TypedFilePicker picker = new();
	readonly List<AlertArguments> alerts = new();
	Application app = null!;
	Window window = null!;

	/// <summary>The folder named by PHONE_DATA, else one under the temp folder; deleting it is a fresh install.</summary>
	public static string DefaultDataFolder =>
		Environment.GetEnvironmentVariable("PHONE_DATA") ?? Path.Combine(Path.GetTempPath(), "objection-phone");

	public bool HasQuit { get; private set; }

	public StandInPhone(string dataFolder)
	{
		Directory.CreateDirectory(dataFolder);
		// On Android the platform supplies dispatchers; here all dispatch goes to the one
		// AppThread, and Boot runs on it so the app is created on that thread.
		DispatcherProvider.SetCurrent(thread);
		thread.Run(() => Boot(dataFolder));
	}

	void Boot(string dataFolder)
	{
		Install(typeof(Preferences), new PreferencesFile(Path.Combine(dataFolder, "preferences.json")));
		Install(typeof(Accelerometer), accelerometer);
		Install(typeof(DeviceInfo), new PhoneInfo());
		Install(typeof(VersionTracking), new AppVersion(typeof(App).Assembly));
		Install(typeof(FilePicker), picker);
		Install(typeof(Browser), new PrintingBrowser());
		Install(typeof(FileSystem), new PhoneFolders(dataFolder));

		var mauiApp = MauiProgram.CreateMauiApp();
		var context = StandInHandler.CreateContext(ShowAlert);
		app = (Application)mauiApp.Services.GetRequiredService<IApplication>();
		app.PageAppearing += (_, page) => { if (page is not NavigationPage) Console.WriteLine($"page: {page.GetType().Name}"); };
		app.Handler = new StandInHandler(context, OnQuit);
		window = (Window)((IApplication)app).CreateWindow(null);
		window.Handler = new StandInHandler(context, OnQuit);
		foreach (var page in new[] { window.Page! }.Concat(window.Page!.GetVisualTreeDescendants().OfType<Page>()))
			page.Handler = new StandInHandler(context, OnQuit);
		app.DescendantAdded += (_, e) => { if (e.Element is Page { Handler: null } page) page.Handler = new StandInHandler(context, OnQuit); };
		((IWindow)window).Created();
		((IWindow)window).Activated();
	}

	static void Install(Type facade, object standIn) =>
		facade.GetMethods(BindingFlags.Static | BindingFlags.NonPublic)
			.First(m => m.Name is "SetDefault" or "SetCurrent")
			.Invoke(null, [standIn]);

	/// <summary>
	/// Where Android shows a dialog, this prints the alert and leaves its task pending until a
	/// typed yes or no answers the newest one.
	/// </summary>
	Task<bool> ShowAlert(Page page, AlertArguments alert)
	{
		Console.WriteLine($"alert: {alert.Title} | {alert.Message?.ReplaceLineEndings("\\n")} | {alert.Accept} | {alert.Cancel}");
		alerts.Add(alert);
		return alert.Result.Task;
	}

	void OnQuit()
	{
		Console.WriteLine("quit");
		HasQuit = true;
	}

	Page CurrentPage => window.Navigation.ModalStack.LastOrDefault()
		?? (window.Page as NavigationPage)?.CurrentPage ?? window.Page!;

	/// <summary>Runs one typed command; a mistake prints an error line and the phone goes on.</summary>
	public void Do(string line)
	{
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
		if (words.Length == 0)
			return;
		try
		{
			if (words[0] == "wait")
				Thread.Sleep(int.Parse(words[1], CultureInfo.InvariantCulture));
			else if (words[0] == "pick")
				picker.Next = words.Length > 1 ? line.Trim()[4..].Trim() : null;
			else
			{
				// Settle then waits for the work the command queued, so its output is printed
				// before the next command is read.
				thread.Run(() => Command(words));
				thread.Settle();
			}
		}
		catch (Exception e)
		{
			Console.WriteLine($"error: {e.Message}");
		}
	}

	void Command(string[] words)
	{
		string Rest(int from) => words.Length > from ? string.Join(' ', words[from..]) : throw new ArgumentException($"{words[0]}: a name is missing");
		double Number(int at) => double.Parse(words[at], CultureInfo.InvariantCulture);
		switch (words[0])
		{
			case "shake":
				accelerometer.Read(Number(1), Number(2), Number(3));
				break;
			case "tap" when words.Length == 1:
				Tap(((ContentPage)CurrentPage).Content);
				break;
			case "tap":
				Tap(Find(Rest(1)));
				break;
			case "switch":
				var control = Find(Rest(1));
				var toggle = control as Switch ?? control.GetVisualTreeDescendants().OfType<Switch>().First();
				toggle.IsToggled = !toggle.IsToggled;
				break;
			case "slide":
				((Slider)Find(words[1])).Value = Number(2);
				break;
			case "menu":
				var item = CurrentPage.ToolbarItems.FirstOrDefault(i => i.Text == Rest(1))
					?? throw new ArgumentException($"no menu item {Rest(1)}");
				((IMenuItemController)item).Activate();
				break;
			case "yes" or "no":
				var alert = alerts.LastOrDefault() ?? throw new InvalidOperationException("no alert is showing");
				alerts.Remove(alert);
				alert.SetResult(words[0] == "yes");
				break;
			case "back":
				if (window.Navigation.ModalStack.Count > 0)
				{
					if (!CurrentPage.SendBackButtonPressed())
						_ = window.Navigation.PopModalAsync();
				}
				else
					window.Page!.SendBackButtonPressed();
				break;
			case "home":
				((IWindow)window).Deactivated();
				((IWindow)window).Stopped();
				break;
			case "return":
				((IWindow)window).Resumed();
				((IWindow)window).Activated();
				break;
			case "show":
				Show();
				break;
			default:
				throw new ArgumentException($"unknown command {words[0]}");
		}
	}

	VisualElement Find(string name)
	{
		var page = CurrentPage;
		return page.FindByName(name) as VisualElement
			?? page.GetVisualTreeDescendants().OfType<Button>().FirstOrDefault(b => b.Text == name)
			?? throw new ArgumentException($"no element named {name}");
	}

	static void Tap(IView? view)
	{
		switch (view)
		{
			case ImageButton imageButton:
				imageButton.SendClicked();
				break;
			case Button button:
				button.SendClicked();
				break;
			case View tappable when tappable.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is { } gesture:
				typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic)!
					.Invoke(gesture, [tappable, null]);
				break;
			default:
				throw new ArgumentException("nothing to tap there");
		}
	}

	void Show()
	{
		var page = CurrentPage;
		Console.WriteLine($"window: {window.Page!.GetType().Name}");
		Console.WriteLine($"page: {page.GetType().Name} \"{page.Title}\"");
		foreach (var field in page.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
		{
			if (field.GetValue(page) is not View view)
				continue;
			var state = view switch
			{
				Image image => Describe(image.Source),
				ImageButton imageButton => Describe(imageButton.Source),
				Label label => label.Text,
				Slider slider => slider.Value.ToString(CultureInfo.InvariantCulture),
				MediaElement media => $"{media.Source} {media.CurrentState}",
				ContentView => view.GetVisualTreeDescendants().OfType<Switch>().FirstOrDefault() is { } toggle
					? (toggle.IsToggled ? "on" : "off") : "",
				_ => "",
			};
			Console.WriteLine($"  {field.Name}: {view.GetType().Name} {state}{(view.IsVisible ? "" : " hidden")}");
		}
	}

	static string Describe(ImageSource? source) => source is FileImageSource file ? file.File : $"{source}";

	/// <summary>Runs the work on the app's thread.</summary>
	public void Run(Action work) => thread.Run(work);

	public void Dispose()
	{
		thread.Stop();
	}
}
