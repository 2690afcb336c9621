using Microsoft.Maui.Controls;
using ObjectionApp.View;
using Xunit;

namespace ObjectionApp.Tests;

/// <summary>Jobs 4 to 8: shake, tap, pause page, settings page, background.</summary>
[Collection("phone")]
public class DeviceTests
{
	/// <summary>
	/// Builds a repeated command list for one session.Do call; for example, Repeat("tap x", 3)
	/// gives three copies.
	/// </summary>
	static string[] Repeat(string command, int times) => Enumerable.Repeat(command, times).ToArray();

	[Fact]
	public void Shake_over_the_threshold_shows_the_bubble_and_plays_until_the_phone_is_still()
	{
		using var session = new Session();
		// With the default setting, a z of 1.4 stays under the shake threshold and 3 goes over it.
		Assert.DoesNotContain("media: play", session.Do("shake 0 0 1.4"));
		Assert.Contains("media: play embed://mia_fey_objection_zh.wav", session.Do("shake 0 0 3"));
		// The trailing newline proves the line ends after the image name, so the bubble is not
		// marked hidden.
		Assert.Contains("Objection_Bubble: Image zh_objection.png\n", session.Do("show"));
		// Still playing: neither a stillness nor another shake ends or restarts the clip.
		Assert.DoesNotContain("media:", session.Do("shake 0 0 1", "shake 0 0 3"));
		// Waiting 1200 ms outlasts the stub's one-second ClipLength, so the next still reading
		// makes the app call Stop and hide the bubble.
		Assert.Contains("media: stop", session.Do("wait 1200", "shake 0 0 1"));
		Assert.Contains("Objection_Bubble: Image zh_objection.png hidden", session.Do("show"));
		// A reading of 3 on x alone also starts a new play.
		Assert.Contains("media: play embed://mia_fey_objection_zh.wav", session.Do("shake 3 0 0"));
	}

	[Fact]
	public void Pause_page_choices_pick_the_voice_and_bubble_and_clamp_the_role()
	{
		using var session = new Session();
		// A bare tap hits the main page's content and opens the pause page; tapping left first
		// still gives role0, so the role does not go below 0.
		var shown = session.Do(["tap", "tap role_left_button", "show"]);
		Assert.Contains("page: PausePage", shown);
		Assert.Contains("role_img: Image role0.png", shown);
		// Nine right taps from role0 end at role8, not role9, so the role stops at 8.
		shown = session.Do([.. Repeat("tap role_right_button", 9), "tap voice_style_button", "show"]);
		Assert.Contains("role_img: Image role8.png", shown);
		Assert.Contains("voice_style_button: ImageButton action1.png", shown);
		// Seven left taps from role8 give role1, and a second voice tap moves the style from
		// action1 to action2.
		shown = session.Do([.. Repeat("tap role_left_button", 7), .. Repeat("tap language_set_button", 5), "tap voice_style_button", "tap bgm_set_button", "show"]);
		Assert.Contains("role_img: Image role1.png", shown);
		Assert.Contains("language_set_button: ImageButton language_english.png", shown);
		Assert.Contains("voice_style_button: ImageButton action2.png", shown);
		Assert.Contains("bgm_set_button: ImageButton bgm_on.png", shown);
		Assert.Contains("bgm_set_button: ImageButton bgm_off.png", session.Do("tap bgm_set_button", "show"));
		session.Do("back");
		// After back, the choices made on the pause page decide both the clip and the bubble
		// image.
		Assert.Contains("media: play embed://phoenix_wright_holdit_en.wav", session.Do("shake 0 0 3"));
		Assert.Contains("Objection_Bubble: Image en_holdit.png", session.Do("show"));
	}

	[Fact]
	public void Pause_page_sensitivity_is_stored_and_its_menu_opens_pages_or_quits()
	{
		using var session = new Session();
		// A sensitivity of 2.5 makes a z of 2.4 fall short; it still falls short after Restart, so
		// the value was stored.
		session.Do("tap", "slide Sliderset 2.5", "back");
		Assert.DoesNotContain("media: play", session.Do("shake 0 0 2.4"));
		session.Restart();
		Assert.DoesNotContain("media: play", session.Do("shake 0 0 2.4"));
		Assert.Contains("Sliderset: Slider 2.5", session.Do("tap", "show"));
		// The trailing newline checks that the address is exactly the site root.
		Assert.Contains("browser: https://objection-app.example/\n", session.Do("menu 关于"));
		Assert.Contains("browser: https://objection-app.example/help/feedback.html", session.Do("menu 反馈"));
		Assert.Contains("page: SettingsPage", session.Do("menu 设置"));
		session.Do("back");
		Assert.Contains("quit", session.Do("menu 退出"));
	}

	[Fact]
	public void Settings_switches_are_stored_and_change_the_app()
	{
		using var session = new Session();
		var moves = 0;
		// Counts TranslationX changes on the bubble, which is how the test sees the shake
		// animation; the handler is attached on the app thread.
		session.Phone.Run(() =>
		{
			var page = (ObjectionPage)((NavigationPage)Application.Current!.Windows[0].Page!).CurrentPage;
			((Image)page.FindByName("Objection_Bubble")).PropertyChanged += (_, e) => moves += e.PropertyName == "TranslationX" ? 1 : 0;
		});
		session.Do("shake 0 0 3", "wait 1200", "shake 0 0 1");
		Assert.True(moves > 0, "a fresh install shakes the bubble");

		// On a fresh install both switches start off, so one toggle each turns them on.
		session.Do("tap", "menu 设置", "switch AllowShakeImageControl", "switch ReplaceTextControl", "back");
		Assert.Contains("page: PausePage \"休庭\"", session.Do("show"));
		Assert.Contains("HighSensitivityControl: Label 轻摇异议", session.Do("show"));
		var shown = session.Do("menu 设置", "show");
		Assert.Contains("AllowShakeImageControl: SettingsCardControl on", shown);
		Assert.Contains("ReplaceTextControl: SettingsCardControl on", shown);
		Assert.Contains("BackgroundServiceControl: SettingsCardControl off", shown);
		session.Do("back", "back");
		moves = 0;
		// With AllowShakeImageControl on, a shake no longer moves the bubble, so moves stays 0.
		session.Do("shake 0 0 3");
		Assert.Equal(0, moves);

		session.Restart();
		// After Restart the stored switch still holds: the other label shows the replaced text and
		// the switch reads on.
		Assert.Contains("LowSensitivityControl: Label 重摇异议", session.Do("tap", "show"));
		Assert.Contains("AllowShakeImageControl: SettingsCardControl on", session.Do("menu 设置", "show"));
	}

	[Fact]
	public void Settings_imports_custom_files_for_role_7_and_music_and_clears_them()
	{
		using var session = new Session();
		var source = Directory.CreateTempSubdirectory().FullName;
		foreach (var name in new[] { "my.png", "my.wav", "bgm.mp3" })
			File.WriteAllText(Path.Combine(source, name), name);
		var files = Path.Combine(session.Data, "files");

		// A bare pick cancels the picker, so the import copies nothing.
		session.Do("tap", "menu 设置", "pick", "tap CustomObjectionControls");
		Assert.Empty(Directory.GetFiles(files));
		// Each pick sets the file for the next tap only; the three imports copy three files into
		// the app's files folder.
		session.Do($"pick {source}/my.png", "tap CustomObjectionControls", $"pick {source}/my.wav", "tap CustomSoundEffectsControls",
			$"pick {source}/bgm.mp3", "tap CustomBGMControls");
		Assert.Equal("my.wav", File.ReadAllText(Path.Combine(files, "my.wav")));
		Assert.Equal(3, Directory.GetFiles(files).Length);

		// Seven right taps reach role 7, the role that uses the custom files, and the bgm tap
		// turns music on.
		session.Do(["back", .. Repeat("tap role_right_button", 7), "tap bgm_set_button", "back"]);
		var played = session.Do("shake 0 0 3");
		Assert.Contains($"media: play filesystem://{files}/my.wav", played);
		Assert.Contains($"media: play filesystem://{files}/bgm.mp3", played);
		Assert.Contains($"Objection_Bubble: Image {files}/my.png", session.Do("show"));
		// Tapping the main page stops the background music and opens the pause page.
		var tapped = session.Do("tap");
		Assert.Contains($"media: stop filesystem://{files}/bgm.mp3", tapped);
		Assert.Contains("page: PausePage", tapped);

		// Clearing deletes the copied files and drops every preference key that contains Custom.
		Assert.Contains("toast: 清除成功，请重新导入文件", session.Do("menu 设置", "tap ClearCustomFileCacheControl"));
		Assert.Empty(Directory.GetFiles(files));
		Assert.DoesNotContain("Custom", File.ReadAllText(Path.Combine(session.Data, "preferences.json")));
		Assert.Contains("browser: https://beian.miit.gov.cn/#/Integrated/index", session.Do("tap BeianControl"));
		Assert.Contains("browser: https://objection.example/\n", session.Do("tap AboutControl"));
		Assert.Contains("browser: https://objection.example/agreement.html", session.Do("tap ShowEULAControl"));
		Assert.Contains("browser: https://objection.example/about/donate.html", session.Do("tap DonateControl"));
		Directory.Delete(source, true);
	}

	[Fact]
	public void Background_stops_the_sensor_unless_background_running_is_allowed()
	{
		using var session = new Session();
		// Going home stops the sensor, so a shake plays nothing until return.
		Assert.DoesNotContain("media: play", session.Do("home", "shake 0 0 3"));
		Assert.Contains("media: play", session.Do("return", "shake 0 0 3"));
		// The wait and still reading let the first clip end before the setting changes.
		session.Do("wait 1200", "shake 0 0 1", "tap", "menu 设置", "switch BackgroundServiceControl", "back", "back");
		Assert.Contains("media: play", session.Do("home", "shake 0 0 3"));
		// Returning while the sensor was never stopped must print no error, such as the one the
		// stub accelerometer throws on a second Start.
		Assert.DoesNotContain("error", session.Do("return"));
	}
}
