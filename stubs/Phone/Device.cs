// Stand-ins for the phone's device services (MAUI Essentials), which have no implementation on
// plain net10.0: preferences kept in a file, an accelerometer fed by typed readings, the device's
// facts, the app's version, a file picker and a browser answered by typed commands, and folders.
using System.Globalization;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Text.Json;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Storage;

namespace Phone;

/// <summary>Preferences: the phone's settings store, kept as JSON in the phone's data folder.</summary>
public sealed class PreferencesFile(string path) : IPreferences
{
	readonly Dictionary<string, string> values = File.Exists(path)
		? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) ?? new()
		: new();

	public bool ContainsKey(string key, string? sharedName = null) => values.ContainsKey(key);

	public void Remove(string key, string? sharedName = null)
	{
		values.Remove(key);
		Save();
	}

	public void Clear(string? sharedName = null)
	{
		values.Clear();
		Save();
	}

	public void Set<T>(string key, T value, string? sharedName = null)
	{
		if (value is null)
			values.Remove(key);
		else
			values[key] = Convert.ToString(value, CultureInfo.InvariantCulture)!;
		Save();
	}

	public T Get<T>(string key, T defaultValue, string? sharedName = null) =>
		values.TryGetValue(key, out var text) ? (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture) : defaultValue;

	void Save() => File.WriteAllText(path, JsonSerializer.Serialize(values));
}

/// <summary>Accelerometer: readings come from typed commands, and reach the app while it monitors.</summary>
public sealed class TypedAccelerometer : IAccelerometer
{
	public bool IsSupported => true;
	public bool IsMonitoring { get; private set; }
	public event EventHandler<AccelerometerChangedEventArgs>? ReadingChanged;
	public event EventHandler? ShakeDetected { add { } remove { } }

	public void Start(SensorSpeed sensorSpeed) => IsMonitoring = IsMonitoring
		? throw new InvalidOperationException("Accelerometer has already been started.")
		: true;

	public void Stop() => IsMonitoring = false;

	public void Read(double x, double y, double z)
	{
		if (IsMonitoring)
			ReadingChanged?.Invoke(this, new AccelerometerChangedEventArgs(new AccelerometerData(x, y, z)));
	}
}

/// <summary>DeviceInfo: an Android phone.</summary>
public sealed class PhoneInfo : IDeviceInfo
{
	public string Model => "Stand-in";
	public string Manufacturer => "Stand-in";
	public string Name => "Stand-in phone";
	public string VersionString => "14";
	public Version Version => new(14, 0);
	public DevicePlatform Platform => DevicePlatform.Android;
	public DeviceIdiom Idiom => DeviceIdiom.Phone;
	public DeviceType DeviceType => DeviceType.Virtual;
}

/// <summary>VersionTracking: the app's build number and version as its project file declares them.</summary>
public sealed class AppVersion(Assembly app) : IVersionTracking
{
	string Metadata(string key) => app.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == key).Value!;

	public void Track() { }
	public bool IsFirstLaunchEver => false;
	public bool IsFirstLaunchForCurrentVersion => false;
	public bool IsFirstLaunchForCurrentBuild => false;
	public string CurrentVersion => Metadata("ApplicationDisplayVersion");
	public string CurrentBuild => Metadata("ApplicationVersion");
	public string? PreviousVersion => null;
	public string? PreviousBuild => null;
	public string FirstInstalledVersion => CurrentVersion;
	public string FirstInstalledBuild => CurrentBuild;
	public IReadOnlyList<string> VersionHistory => [CurrentVersion];
	public IReadOnlyList<string> BuildHistory => [CurrentBuild];
	public bool IsFirstLaunchForVersion(string version) => false;
	public bool IsFirstLaunchForBuild(string build) => false;
}

/// <summary>FilePicker: returns the file named by the last `pick PATH`; a bare `pick` or none cancels.</summary>
public sealed class TypedFilePicker : IFilePicker
{
	public string? Next { get; set; }

	public Task<FileResult?> PickAsync(PickOptions? options = null)
	{
		Console.WriteLine($"picker: {options?.PickerTitle}");
		var path = Next;
		Next = null;
		return Task.FromResult(path is null ? null : (FileResult)Activator.CreateInstance(ReadableFile, Path.GetFullPath(path))!);
	}

	public static Task<Stream> OpenRead(string path) => Task.FromResult<Stream>(File.OpenRead(path));

	/// <summary>
	/// A FileResult whose OpenReadAsync() reads the file: on plain net10.0 Essentials has no code
	/// for it, and the method to override is internal, so the type is emitted with access checks off.
	/// </summary>
	static readonly Type ReadableFile = EmitReadableFile();

	static Type EmitReadableFile()
	{
		var assembly = AssemblyBuilder.DefineDynamicAssembly(new AssemblyName("ReadableFiles"), AssemblyBuilderAccess.Run);
		assembly.SetCustomAttribute(new CustomAttributeBuilder(typeof(IgnoresAccessChecksToAttribute).GetConstructor([typeof(string)])!,
			[typeof(FileBase).Assembly.GetName().Name!]));
		var type = assembly.DefineDynamicModule("ReadableFiles").DefineType("ReadableFile", TypeAttributes.Public | TypeAttributes.Sealed, typeof(FileResult));
		var il = type.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, [typeof(string)]).GetILGenerator();
		il.Emit(OpCodes.Ldarg_0);
		il.Emit(OpCodes.Ldarg_1);
		il.Emit(OpCodes.Call, typeof(FileResult).GetConstructor([typeof(string)])!);
		il.Emit(OpCodes.Ret);
		var baseOpen = typeof(FileBase).GetMethod("PlatformOpenReadAsync", BindingFlags.NonPublic | BindingFlags.Instance)!;
		var open = type.DefineMethod(baseOpen.Name, MethodAttributes.Assembly | MethodAttributes.Virtual | MethodAttributes.HideBySig, typeof(Task<Stream>), Type.EmptyTypes);
		il = open.GetILGenerator();
		il.Emit(OpCodes.Ldarg_0);
		il.Emit(OpCodes.Call, typeof(FileBase).GetProperty(nameof(FileBase.FullPath))!.GetMethod!);
		il.Emit(OpCodes.Call, typeof(TypedFilePicker).GetMethod(nameof(OpenRead))!);
		il.Emit(OpCodes.Ret);
		type.DefineMethodOverride(open, baseOpen);
		return type.CreateType();
	}

	public async Task<IEnumerable<FileResult>?> PickMultipleAsync(PickOptions? options = null) =>
		await PickAsync(options) is { } file ? [file] : null;
}

/// <summary>Browser: prints the address it is asked to open.</summary>
public sealed class PrintingBrowser : IBrowser
{
	public Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options)
	{
		Console.WriteLine($"browser: {uri.OriginalString}");
		return Task.FromResult(true);
	}
}

/// <summary>FileSystem: the app's folders inside the phone's data folder.</summary>
public sealed class PhoneFolders(string data) : IFileSystem
{
	public string CacheDirectory { get; } = Directory.CreateDirectory(Path.Combine(data, "cache")).FullName;
	public string AppDataDirectory { get; } = Directory.CreateDirectory(Path.Combine(data, "files")).FullName;

	public Task<Stream> OpenAppPackageFileAsync(string filename) =>
		Task.FromResult<Stream>(File.OpenRead(Path.Combine(AppContext.BaseDirectory, filename)));

	public Task<bool> AppPackageFileExistsAsync(string filename) =>
		Task.FromResult(File.Exists(Path.Combine(AppContext.BaseDirectory, filename)));
}
