/*
 * A settings page that keeps three on/off options in Preferences and imports a custom image, sound
 * effect and background music. It also checks the app version and opens web pages. The constructor
 * wires each child control's SwitchToggled or GridTapped event to a handler. Toggle handlers write
 * a boolean preference and, for two of the options, copy it into the injected ObjectionStateModel.
 * Import handlers call PickAndShow, which copies the picked file through FileHelperService and
 * leaves its new path in targetFile. Each caller then reads that path, stores it under its own key
 * and puts it on the model.
 */
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using IAlert = CommunityToolkit.Maui.Core.IAlert;
using ObjectionApp.Controls;
using ObjectionApp.Model;
using ObjectionApp.Service;

namespace ObjectionApp.View;

public partial class SettingsPage : ContentPage
{
    readonly string platform = DeviceInfo.Platform.ToString();
    private FileHelperService fileHelperService;
    private ObjectionStateModel model;
    private IServiceProvider serviceProvider;
    /// <summary>
    /// This is shared between PickAndShow and the import handlers. It holds the path of the last
    /// successfully copied file, and callers must read it only after PickAndShow returns non-null.
    /// </summary>
    private string targetFile;
    
    public SettingsPage(IServiceProvider serviceProvider, FileHelperService _fileHelperService, ObjectionStateModel _model)
    {
        InitializeComponent();
        
        fileHelperService = _fileHelperService;
        model = _model;

        // Bindings declared in the XAML resolve against the page's own members.
        BindingContext = this;

        // This control is found by name at run time, while the others use their generated fields;
        // both reach controls declared in the XAML.
        this.FindByName<SettingsCardControl>("BackgroundServiceControl").SwitchToggled += Background_Service;
        AllowShakeImageControl.SwitchToggled += Allow_ShakeImage;
        ReplaceTextControl.SwitchToggled += ReplaceTextControl_SwitchToggled;
        CustomObjectionControls.GridTapped += Custom_Objection;
        CustomSoundEffectsControls.GridTapped += Custom_Sound_Effects;
        CustomBGMControls.GridTapped += Custom_BGM;
        BeianControl.GridTapped += Beian_Button;
        CheckVersionControl.GridTapped += CheckVersion_Button;
        ClearCustomFileCacheControl.GridTapped += Clear_Custom_File_Cache;
        AboutControl.GridTapped += About_Button;
        ShowEULAControl.GridTapped += ShowEULA_Button;
        DonateControl.GridTapped += Donate_Button;
    }
    
    protected override void OnAppearing()
    {
        base.OnAppearing();
        
        //读取设置参数
        if (Preferences.Get("AllowBackgroundService", false))
        {
            BackgroundServiceControl.OpenSwitch();
        }
        if (Preferences.Get("AllowShakeImage", false))
        {
           AllowShakeImageControl.OpenSwitch();
        }
        if (Preferences.Get("ReplaceText", false))
        {
           ReplaceTextControl.OpenSwitch();
        }
    }

    #region 控制方法
    /// <summary>
    /// Only the preference is stored here; unlike the next two options, no model field is changed.
    /// </summary>
    private void Background_Service(object sender, ToggledEventArgs e)
    {
        if (e.Value)
        {
            Preferences.Set("AllowBackgroundService", true);
            return;
        }

        Preferences.Set("AllowBackgroundService", false);
    }
    
    private void Allow_ShakeImage(object sender, ToggledEventArgs e)
    {
        if (e.Value)
        {
            Preferences.Set("AllowShakeImage", true);
            // The shared model gets the same value as the preference, so code holding the model
            // sees the change without reading Preferences.
            model.allowShakeImage = true;
            return;
        }

        Preferences.Set("AllowShakeImage", false);
        model.allowShakeImage = false;
    }
    
    private void ReplaceTextControl_SwitchToggled(object sender, ToggledEventArgs e)
    {
        if (e.Value)
        {
            Preferences.Set("ReplaceText", true);
            model.replaceText = true;
            return;
        }

        Preferences.Set("ReplaceText", false);
        model.replaceText = false;
    }

    /// <summary>
    /// 自定义选项中的异议图像，导入
    /// </summary>
    private async void Custom_Objection(object sender, TappedEventArgs e)
    {
        // Filters are given per platform: type identifiers on iOS and macOS, MIME types on
        // Android, and extensions on WinUI. Tizen accepts any file.
        var customFileType = new FilePickerFileType(
            new Dictionary<DevicePlatform, IEnumerable<string>>
            {
                { DevicePlatform.iOS, new[] { "public.jpeg", "public.png" } },
                { DevicePlatform.Android, new[] { "image/jpeg", "image/png" } },
                { DevicePlatform.WinUI, new[] { ".jpg", ".jpeg", ".png" } },
                { DevicePlatform.Tizen, new[] { "*/*" } },
                { DevicePlatform.macOS, new[] { "public.jpeg", "public.png" } }
            });

        var options = new PickOptions
        {
            PickerTitle = "请选择图像文件",
            FileTypes = customFileType
        };
        // Null means the pick was cancelled or failed. Nothing is stored, and targetFile keeps
        // whatever it held before.
        if (await PickAndShow(options) == null)
        {
            return;
        }
        
        Preferences.Set("CustomObjection", targetFile);
        model.customImage = targetFile;
    }

    /// <summary>
    /// 自定义选项中的音效，导入
    /// </summary>
    private async void Custom_Sound_Effects(object sender, TappedEventArgs e)
    {
        // The macOS entry lists bare extensions, while iOS uses a single audio type identifier.
        var customFileType = new FilePickerFileType(
            new Dictionary<DevicePlatform, IEnumerable<string>>
            {
                { DevicePlatform.iOS, new[] { "public.audio" } }, // UTType values
                { DevicePlatform.Android, new[] { "audio/mpeg", "audio/flac", "audio/wav", "audio/*" } },
                { DevicePlatform.WinUI, new[] { ".mp3", ".flac", ".wav" } },
                { DevicePlatform.Tizen, new[] { "*/*" } },
                { DevicePlatform.macOS, new[] { "mp3", "flac", "wav" } },
            });

        var options = new PickOptions
        {
            PickerTitle = "请选择音频文件",
            FileTypes = customFileType
        };
        if (await PickAndShow(options) == null)
        {
            return;
        }
        
        Preferences.Set("CustomVoice", targetFile);
        model.customVoice = targetFile;
    }
    
    /// <summary>
    /// 自定义选项中的背景音乐，导入
    /// </summary>
    private async void Custom_BGM(object sender, TappedEventArgs e)
    {
        // The filter and options match the sound-effect import; only the preference key and model
        // field below differ.
        var customFileType = new FilePickerFileType(
            new Dictionary<DevicePlatform, IEnumerable<string>>
            {
                { DevicePlatform.iOS, new[] { "public.audio" } }, // UTType values
                { DevicePlatform.Android, new[] { "audio/mpeg", "audio/flac", "audio/wav", "audio/*" } },
                { DevicePlatform.WinUI, new[] { ".mp3", ".flac", ".wav" } },
                { DevicePlatform.Tizen, new[] { "*/*" } },
                { DevicePlatform.macOS, new[] { "mp3", "flac", "wav" } },
            });

        var options = new PickOptions
        {
            PickerTitle = "请选择音频文件",
            FileTypes = customFileType
        };
        if (await PickAndShow(options) == null)
        {
            return;
        }
        
        Preferences.Set("CustomBGM", targetFile);
        model.customBgm = targetFile;
    }

    /// <summary>
    /// 选择文件，并将文件复制到缓存目录
    /// </summary>
    public async Task<FileResult?> PickAndShow(PickOptions options)
    {
        // Any exception from picking, opening or copying is swallowed and null is returned, so
        // callers treat a failure the same as a cancel.
        try
        {
            var result = await FilePicker.Default.PickAsync(options);
            // PickAsync gives null when the user dismisses the picker without choosing a file.
            if (result != null)
            {
                using Stream sourceStream = await result.OpenReadAsync();
                // The file is copied under its original name, and the copy's path, not the picked
                // file's location, is what later gets stored.
                var savedFilePath = await fileHelperService.SaveFileAsync(sourceStream, result.FileName);
                targetFile = savedFilePath;
            }

            // This returns the picked FileResult, not the saved path; callers take the path from
            // targetFile.
            return result;
        }
        catch (Exception)
        {
            // The user canceled or something went wrong
        }

        return null;
    }

    /// <summary>
    /// 打开图像气泡生成器界面
    /// </summary>
    private async void Objection_Bubble_Generator(object sender, TappedEventArgs e)
    {
        await Navigation.PushAsync(new BubbleGenerator());
    }

    /// <summary>
    /// 备案号
    /// </summary>
    private async void Beian_Button(object sender, TappedEventArgs e)
    {
        await Browser.OpenAsync("https://beian.miit.gov.cn/#/Integrated/index", BrowserLaunchMode.SystemPreferred);
    }
    
    /// <summary>
    /// 检测当前的app版本与服务器版本是否不一致
    /// </summary>
    private async void CheckVersion_Button(object sender, TappedEventArgs e)
    {
        // A null result or a null Version counts as a network failure in the else branch below.
        ObjectionVersionModel versionInfo = await HttpClientService.GetVersionAsync();

        if (versionInfo?.Version != null)
        {
            // The comparison is by string, so any difference counts as an update. For example,
            // build "12" against server " 13 " trims to "13", differs, and shows the alert.
            if (VersionTracking.CurrentBuild != versionInfo.Version.Trim())
            {
                await Task.Delay(100);
                // DisplayAlert returns true only for the accept button; the browser opens only
                // when that is pressed and a link exists.
                if (await DisplayAlert("有新版本啦！", versionInfo.Description ?? "", "立即更新", "之后再说") && !string.IsNullOrEmpty(versionInfo.DownloadLink))
                {
                    // Nothing is opened when the server gives no download link.
                    await Browser.OpenAsync(versionInfo.DownloadLink, BrowserLaunchMode.SystemPreferred);
                }
            }
            else
            {
                // This is reached only when the server version equals the current build. A build
                // of "0" is reported as a failure to read the version instead of as up to date.
                if (VersionTracking.CurrentBuild == "0")
                {
                    await Toast.Make("获取版本号失败", ToastDuration.Long).Show();
                    return;
                }
                await Toast.Make("已经是最新版本", ToastDuration.Long).Show();
            }
        }
        else
        {
            await Toast.Make("网络异常，无法检查更新", ToastDuration.Long).Show();
        }
    }
    
    /// <summary>
    /// 清除应用中缓存的自定义文件
    /// </summary>
    private async void Clear_Custom_File_Cache(object sender, TappedEventArgs e)
    {
        // Deletes the copied files and the stored "Custom…" preference paths; the model fields
        // keep their paths until the app restarts.
        fileHelperService.DeleteAllMediaFiles();
        // The toast shows after the deletion call returns.
        await Toast.Make("清除成功，请重新导入文件", ToastDuration.Long).Show();
    }
    
    /// <summary>
    /// 跳转到官网中的“关于”页面
    /// </summary>
    private async void About_Button(object sender, TappedEventArgs e)
    {
        // This and the next two handlers open a fixed page in the system's preferred browser and
        // change no state.
        await Browser.OpenAsync("https://objection.example/", BrowserLaunchMode.SystemPreferred);
    }
    
    /// <summary>
    /// 跳转到官网中的“用户协议”页面
    /// </summary>
    private async void ShowEULA_Button(object sender, TappedEventArgs e)
    {
        await Browser.OpenAsync("https://objection.example/agreement.html", BrowserLaunchMode.SystemPreferred);
    }
    
    /// <summary>
    /// 跳转到官网中的“支持”页面
    /// </summary>
    private async void Donate_Button(object sender, TappedEventArgs e)
    {
        await Browser.OpenAsync("https://objection.example/about/donate.html", BrowserLaunchMode.SystemPreferred);
    }
    #endregion
}
