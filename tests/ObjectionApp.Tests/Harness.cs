using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using Phone;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ObjectionApp.Tests;

[CollectionDefinition("phone")]
public class PhoneCollection : ICollectionFixture<Server>;

/// <summary>The replacement web API on a loopback port; the app is pointed at it.</summary>
public sealed class Server : IDisposable
{
	readonly string versionFile = Path.GetTempFileName();
	readonly List<string> lines = new();
	readonly string url;
	Process? process;

	public Server()
	{
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		url = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}";
		listener.Stop();
		Environment.SetEnvironmentVariable("OBJECTION_API_URL", url);
		SetVersion("34");
		Start();
	}

	/// <param name="version">Null: the reply has no version; <paramref name="download"/> likewise.</param>
	public void SetVersion(string? version, string notice = "0", string link = "1", string? download = "https://objection-app.example/dl.apk") =>
		File.WriteAllText(versionFile, JsonSerializer.Serialize(new
		{
			Version = version, Description = "新功能", DownloadLink = download,
			Notice = notice, NoticeTitle = "公告标题", Content = "公告内容", ButtonYes = "好的", Link = link,
		}));

	/// <summary>Installs the server has counted since it started.</summary>
	public int Installs
	{
		get { lock (lines) return lines.Count(l => l.StartsWith("installs: ")); }
	}

	public void Start()
	{
		var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true };
		foreach (var arg in new[] { Path.Combine(AppContext.BaseDirectory, "ObjectionServer.dll"), "--urls", url, "--VersionFile", versionFile })
			start.ArgumentList.Add(arg);
		process = Process.Start(start)!;
		process.OutputDataReceived += (_, e) => { lock (lines) if (e.Data != null) lines.Add(e.Data); };
		process.BeginOutputReadLine();
		using var client = new HttpClient();
		for (var i = 0; ; i++)
		{
			try { client.GetStringAsync($"{url}/objectionapp/getversion").Wait(); return; }
			catch when (i < 100) { Thread.Sleep(100); }
		}
	}

	public void Stop()
	{
		process?.Kill();
		process?.WaitForExit();
	}

	public void Dispose()
	{
		Stop();
		File.Delete(versionFile);
	}
}

/// <summary>One phone with the app on it; what it prints is kept.</summary>
public sealed class Session : IDisposable
{
	readonly StringWriter output = new();

	// A test thread blocked in `wait` must not hold back the timers the app waits on.
	static Session() => ThreadPool.SetMinThreads(16, 16);

	public string Data { get; }
	public StandInPhone Phone { get; private set; }

	/// <param name="agreed">The user agreement was accepted on an earlier run.</param>
	public Session(bool agreed = true, string? data = null)
	{
		Data = data ?? Directory.CreateTempSubdirectory("phone").FullName;
		if (agreed && data == null)
			File.WriteAllText(Path.Combine(Data, "preferences.json"), """{"IsFirstRun":"False"}""");
		Console.SetOut(TextWriter.Synchronized(output));
		Phone = new StandInPhone(Data);
	}

	public string Output => output.ToString();

	/// <summary>Runs the commands and returns what they printed.</summary>
	public string Do(params string[] commands)
	{
		var from = Output.Length;
		foreach (var command in commands)
			Phone.Do(command);
		return Output[from..];
	}

	/// <summary>Switches the phone off and on again, keeping its data.</summary>
	public string Restart()
	{
		Phone.Dispose();
		var from = Output.Length;
		Phone = new StandInPhone(Data);
		return Output[from..];
	}

	public void Dispose()
	{
		Phone.Dispose();
		Directory.Delete(Data, true);
	}
}
