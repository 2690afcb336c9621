// Stand-in for CommunityToolkit.Maui's toasts: Show() writes "toast: TEXT" to standard output,
// where a phone would show the text for a moment.
namespace CommunityToolkit.Maui.Core
{
	public enum ToastDuration { Short, Long }

	public interface IAlert
	{
		string Text { get; }
		Task Show(CancellationToken token = default);
	}
}

namespace CommunityToolkit.Maui.Alerts
{
	using CommunityToolkit.Maui.Core;

	public class Toast : IAlert
	{
		public string Text { get; private init; } = string.Empty;
		public ToastDuration Duration { get; private init; }
		public double TextSize { get; private init; }

		public static IAlert Make(string message, ToastDuration duration = ToastDuration.Short, double textSize = 14) =>
			new Toast { Text = message, Duration = duration, TextSize = textSize };

		public Task Show(CancellationToken token = default)
		{
			Console.WriteLine($"toast: {Text}");
			return Task.CompletedTask;
		}
	}
}
