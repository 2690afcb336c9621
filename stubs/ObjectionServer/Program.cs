// Stand-in for the app's web API: `objectionapp/getversion` answers the version information kept
// in version.json (or the file named by the setting VersionFile, read anew on each request), and
// `objectionapp/addtotalinstalled` counts one more install and answers State "ok" with the total.
using System.Text.Json;

var app = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory }).Build();
var versionFile = app.Configuration["VersionFile"] ?? Path.Combine(AppContext.BaseDirectory, "version.json");
var installs = 0;

app.MapGet("/objectionapp/getversion", () => Results.Text(File.ReadAllText(versionFile), "application/json"));
app.MapGet("/objectionapp/addtotalinstalled", () =>
{
	var total = Interlocked.Increment(ref installs);
	Console.WriteLine($"installs: {total}");
	return Results.Json(new { State = "ok", Total = total }, new JsonSerializerOptions());
});

app.Run();
