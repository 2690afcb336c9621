/*
 * Runs a shake-triggered sound-and-image effect: while the page is visible it listens to the
 * accelerometer, and when the acceleration magnitude passes a user-set threshold it shows a bubble
 * image, plays a voice clip and optional background music, and jitters the image. A small state
 * value in the view model moves from idle (0) to started (1) to playing (2), and back to idle once
 * the clip has stopped and the shake has ended. On first load, after a short delay, it shows a
 * user agreement alert and a one-time version check and notice per app start. Preferences hold the
 * first-run flag and the shake threshold.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Core.Primitives;
using CommunityToolkit.Maui.Views;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Storage;
using Microsoft.Maui.Layouts;
using ObjectionApp.Model;
using ObjectionApp.ViewModel;
using ObjectionApp.Service;
using ObjectionApp.Resources.Strings;

namespace ObjectionApp.View;

public partial class ObjectionPage : ContentPage
{
    ObjectionVersionModel versionInfo;
    ObjectionTotalModel totalModel;
    public ObjectionViewModel viewModel;
    readonly string platform = DeviceInfo.Platform.ToString();
    int facai = 1;
    bool loadedHandlerAdded;
    IServiceProvider serviceProvider;

    /// <summary>
    /// Both the view model and the service provider come from dependency injection; the provider is
    /// kept to resolve the pause page later.
    /// </summary>
    public ObjectionPage(IServiceProvider _serviceProvider, ObjectionViewModel objectionViewModel)
	{
		InitializeComponent();
        serviceProvider = _serviceProvider;
        viewModel = objectionViewModel;
        BindingContext = objectionViewModel;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        // The handler is added on the first appearance only; the delay lets the page lay out before
        // any alert is shown.
        if (!loadedHandlerAdded)
        {
            loadedHandlerAdded = true;
            Objection_Bubble.Loaded += async (s, e) =>
            {
                await Task.Delay(1000);

                if (IsFirstRun())
                {
                    await PrivacyAlert();
                }

                if (!viewModel.AppStart)
                {
                    await CheckVersionAsync();
                    await AppNotice();
                    viewModel.AppStart = true;
                }

                Objection_Bubble.HeightRequest = Grid_ObjectionPage.Height;
            };
        }

        // Subscribing here and unsubscribing in OnDisappearing keeps exactly one handler attached
        // per visible period.
        Accelerometer.Default.ReadingChanged += Accelerometer_ReadingChanged;

        if (!Accelerometer.Default.IsMonitoring)
        {
            Accelerometer.Default.Start(SensorSpeed.Default);
        }

        // Sources are reloaded on every appearance so settings changed on other pages take effect,
        // and the state is reset to idle.
        UpdateVoice();
        UpdateImage();
        Update_BGM();
        Objection_Bubble.IsVisible = false;
        viewModel.ObjectionPlayingState = 0;

        var toast = Toast.Make("点击屏幕打开设置", ToastDuration.Long, 14);
        toast.Show();
    }

    private async Task PrivacyAlert()
    {
        bool answer = await DisplayAlert("用户协议", "感谢您下载自动异议！\n使用自动异议需要获取网络和传感器权限，您可以随时取消这些授权。\n点击下方查看完整用户协议", "接受并继续", "查看用户协议");

        if (answer == true)
        {
            // Only an accepted agreement records the install and clears the flag; declining opens
            // the full agreement modally and leaves the flag true, so the alert appears again on a
            // later check.
            totalModel = await HttpClientService.Addtotalinstalled();

            Preferences.Set("IsFirstRun", false);
        }
        else
        {
            await Navigation.PushModalAsync(new UserAgreementPage());
        }
    }

    private async Task CheckVersionAsync()
    {

        versionInfo = await HttpClientService.GetVersionAsync();
        // Any difference between the trimmed server version and the current build prompts an
        // update, not only a newer one; for example, server "12 " matches build "12" after
        // trimming.
        if (versionInfo?.Version != null && VersionTracking.CurrentBuild != versionInfo.Version.Trim())
            {
                await Task.Delay(100);
                if (await DisplayAlert("有新版本啦！", versionInfo.Description ?? "", "立即更新", "之后再说") && !string.IsNullOrEmpty(versionInfo.DownloadLink))
                {
                    await Browser.OpenAsync(versionInfo.DownloadLink);
                }
            }


    }

    private async Task AppNotice()
    {
        try
        {
            // A notice is shown only when Notice is "1", and a Link of "1" means no page is
            // opened; any failure, including a missing version result, is swallowed.
            if (versionInfo.Notice == "1")
            {
                if (await DisplayAlert(versionInfo.NoticeTitle, versionInfo.Content, versionInfo.ButtonYes, "关闭"))
                {
                    if (versionInfo.Link != "1")
                    {
                        await Browser.OpenAsync(versionInfo.Link ?? "");
                    }
                }
            }
        }
        catch
        {

        }
    }

    private void Accelerometer_ReadingChanged(object sender, AccelerometerChangedEventArgs e)
    {
        // Magnitude is the length of the acceleration vector; a reading of (0.6, 0.8, 0) gives
        // 1.0, which triggers only if the threshold is below 1.0.
        viewModel.Magnitude = Math.Sqrt(e.Reading.Acceleration.X * e.Reading.Acceleration.X +
                                      e.Reading.Acceleration.Y * e.Reading.Acceleration.Y +
                                      e.Reading.Acceleration.Z * e.Reading.Acceleration.Z);

        if (viewModel.Magnitude > viewModel.ShakeThreshold)
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                // Starting from idle, the clip, bubble and jitter begin once; later readings above
                // the threshold only promote the state to 2 after the player reports Playing,
                // about 200 ms later.
                if (viewModel.ObjectionPlayingState == 0)
                {
                    viewModel.ObjectionPlayingState = 1;
                    if (viewModel.RoleSet == 8)
                    {
                        UpdateVoice();
                        UpdateImage();
                    }
                    Objection_Bubble.IsVisible = true;
                    objection_media.Play();
                    _ = ShakeImage();
                    Update_BGM();
                    await Task.Delay(200);
                }

                if (objection_media.CurrentState == MediaElementState.Playing)
                {
                    viewModel.ObjectionPlayingState = 2;
                }
            });

        }
        else
        {
            if (viewModel.ObjectionPlayingState == 2)
            {
                // Returning to idle needs both a reading below the threshold and a finished clip,
                // so a still-playing clip is not cut off.
                if (objection_media.CurrentState == MediaElementState.Paused || objection_media.CurrentState == MediaElementState.Stopped)
                {
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        Objection_Bubble.IsVisible = false;
                        objection_media.Stop();
                        viewModel.ObjectionPlayingState = 0;
                        if (viewModel.RoleSet == 8)
                        {
                            // Role 8 cycles through five numbered clips: facai 5 becomes 6 and
                            // wraps to 1, and the next trigger reloads that clip and image.
                            facai++;
                            if (facai > 5)
                            {
                                facai = 1;
                            }
                        }
                    });
                }
            }
        }
    }

    private void OnSliderValueChanged(object sender, ValueChangedEventArgs e)
    {
        viewModel.ShakeThreshold = e.NewValue;
        Preferences.Set("ShakeThreshold", e.NewValue);
    }

    /// <summary>
    /// Role 7 uses the user's chosen file, role 8 uses the numbered resource, and other roles build
    /// a name from role, style and language indices, like "{role}_{style}_{language}.wav".
    /// </summary>
    private void UpdateVoice()
    {
        if (viewModel.RoleSet == 7)
        {
            objection_media.Source = MediaSource.FromFile(viewModel.CustomVoice);
        }
        else if (viewModel.RoleSet == 8)
        {
            objection_media.Source = MediaSource.FromResource($"facai{facai}.mp3");
        }
        else
        {
            objection_media.Source = MediaSource.FromResource($"{ResourceArray.RoleList[viewModel.RoleSet]}_{ResourceArray.AudioList[viewModel.VoiceStyleState]}_{ResourceArray.VoiceLanguage[viewModel.RoleLanguageState]}.wav");
        }
    }

    private void UpdateImage()
    {
        if(viewModel.RoleSet == 7)
        {
            Objection_Bubble.Source = ImageSource.FromFile(viewModel.CustomImage);
        }
        else if (viewModel.RoleSet == 8)
        {
            Objection_Bubble.Source = $"facai{facai}.png";
        }
        else
        {
            // Unlike the audio name, the image name uses only the language and style indices, not
            // the role.
            Objection_Bubble.Source = ResourceArray.VoiceLanguage[viewModel.RoleLanguageState] + "_" + ResourceArray.AudioList[viewModel.VoiceStyleState] + ".png";
        }
    }

    private void Update_BGM()
    {
        // Background music plays only when the custom-music setting is 1.
        if(viewModel.BgmSetState == 1)
        {
            bgm_media.Source = MediaSource.FromFile(viewModel.CustomBGM);
            bgm_media.Play();
        }
    }

    private async Task ShakeImage()
    {
        Random random = new Random();

        // Ten hops of 25 ms each move the image to random offsets in the range -30 to 30 on both
        // axes, then a final hop returns it to the origin.
        if (viewModel.allowShakeImage == false)
        {
            for (int i = 0; i < 10; i++)
            {
                double x = random.NextDouble() * 30 * 2 - 30;
                double y = random.NextDouble() * 30 * 2 - 30;
                await Objection_Bubble.TranslateTo(x, y, 25);
            }

            await Objection_Bubble.TranslateTo(0, 0, 25);
        }
        
    }

    private void ContentPage_Unloaded(object sender, EventArgs e)
    {
        

    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        Accelerometer.Default.ReadingChanged -= Accelerometer_ReadingChanged;

        if (Accelerometer.Default.IsMonitoring)
        {
            Accelerometer.Default.Stop();
        }
    }

    private async void about_button_Clicked(object sender, EventArgs e)
    {
        await Browser.OpenAsync("https://objection-app.example/");
    }

    private bool IsFirstRun()
    {
        return Preferences.Get("IsFirstRun", true);
    }

    private async void Pause_Tapped(object sender, TappedEventArgs e)
    {
        // Music is stopped before leaving because OnAppearing restarts it when the page returns.
        bgm_media.Stop();

        await Navigation.PushAsync(serviceProvider.GetRequiredService<PausePage>());
    }

}
