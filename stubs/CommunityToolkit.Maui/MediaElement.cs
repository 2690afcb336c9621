// Stand-in for CommunityToolkit.Maui's MediaElement: a player with no sound. Play() writes
// "media: play SOURCE" to standard output, stays Playing for ClipLength, then ends as Stopped.
using System.ComponentModel;
using System.Globalization;

namespace CommunityToolkit.Maui.Core.Primitives
{
	/// <summary>
	/// The toolkit's enum also has Opening, Buffering and Failed; this stub has none of them, so a
	/// source here never fails.
	/// </summary>
	public enum MediaElementState { None, Playing, Paused, Stopped }
}

namespace CommunityToolkit.Maui.Views
{
	using CommunityToolkit.Maui.Core.Primitives;

	[TypeConverter(typeof(MediaSourceConverter))]
	public class MediaSource
	{
		readonly string scheme;
		public string Path { get; }

		MediaSource(string scheme, string path) => (this.scheme, Path) = (scheme, path);

		public static MediaSource FromFile(string? path) => new("filesystem://", path ?? string.Empty);

		public static MediaSource FromResource(string? path) => new("embed://", path ?? string.Empty);

		public override string ToString() => scheme + Path;
	}

	/// <summary>Reads XAML sources such as "embed://x.wav"; an empty string is no source.</summary>
	public class MediaSourceConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext? context, Type sourceType) => sourceType == typeof(string);

		public override object? ConvertFrom(ITypeDescriptorContext? context, CultureInfo? culture, object value)
		{
			var text = value as string;
			if (string.IsNullOrWhiteSpace(text))
				return null;
			return text.StartsWith("embed://", StringComparison.Ordinal)
				? MediaSource.FromResource(text["embed://".Length..])
				: MediaSource.FromFile(text.StartsWith("filesystem://", StringComparison.Ordinal) ? text["filesystem://".Length..] : text);
		}
	}

	public class MediaElement : View
	{
		public static TimeSpan ClipLength { get; set; } = TimeSpan.FromSeconds(1);

		public static readonly BindableProperty SourceProperty =
			BindableProperty.Create(nameof(Source), typeof(MediaSource), typeof(MediaElement));

		public static readonly BindableProperty ShouldShowPlaybackControlsProperty =
			BindableProperty.Create(nameof(ShouldShowPlaybackControls), typeof(bool), typeof(MediaElement), true);

		int plays;

		[TypeConverter(typeof(MediaSourceConverter))]
		public MediaSource? Source
		{
			get => (MediaSource?)GetValue(SourceProperty);
			set => SetValue(SourceProperty, value);
		}

		public bool ShouldShowPlaybackControls
		{
			get => (bool)GetValue(ShouldShowPlaybackControlsProperty);
			set => SetValue(ShouldShowPlaybackControlsProperty, value);
		}

		public MediaElementState CurrentState { get; private set; } = MediaElementState.None;

		/// <summary>
		/// No sound plays, and each clip lasts ClipLength whatever the file. Because of the plays
		/// counter, only the latest call's timer can end it: with a second Play at 0.5 s, the clip
		/// stops at 1.5 s.
		/// </summary>
		public void Play()
		{
			Console.WriteLine($"media: play {Source}");
			CurrentState = MediaElementState.Playing;
			var play = ++plays;
			Dispatcher.DispatchDelayed(ClipLength, () =>
			{
				if (play == plays && CurrentState == MediaElementState.Playing)
					CurrentState = MediaElementState.Stopped;
			});
		}

		public void Stop()
		{
			Console.WriteLine($"media: stop {Source}");
			CurrentState = MediaElementState.Stopped;
		}
	}
}
