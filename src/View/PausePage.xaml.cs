/*
 * The pause screen edits settings that live on an injected PauseViewModel: role, role language,
 * voice style, background music and shake threshold. Each tap handler steps a view-model counter
 * and then shows the matching button image by indexing a ResourceArray list with that counter, so
 * each counter must stay within its list's bounds. OnAppearing picks the title and sensitivity
 * labels from the model's replaceText flag, redraws all four images from the view model, and sets
 * ObjectionPlayingState to 2. Unloading the page sets that state back to 0.
 */
using ObjectionApp.ViewModel;

namespace ObjectionApp.View;

public partial class PausePage : ContentPage
{
    public PauseViewModel viewModel;

    private IServiceProvider serviceProvider;//使用依赖注入获取界面

    int bgm_set_state = 0;
    int objection = 0;

    private readonly string platform = DeviceInfo.Platform.ToString();

    public PausePage(IServiceProvider _serviceProvider,PauseViewModel _viewModel)
    {
        InitializeComponent();

        serviceProvider = _serviceProvider;
        viewModel = _viewModel;

        BindingContext = viewModel;

        // On Android the role arrows are narrowed to 25, the second column of objection_setting
        // becomes 5 star wide, and that row's height is set to 50.
        if (platform == DevicePlatform.Android.ToString()) {
            role_left_button.WidthRequest = 25;
            role_right_button.WidthRequest = 25;
            objection_setting.ColumnDefinitions[1].Width = new GridLength(5, GridUnitType.Star);
            objection_setting_height2.Height = 50;
        }

        // The slider starts at the view model's threshold. OnSliderValueChanged then copies each
        // new value to the view model and saves it under the "ShakeThreshold" preference key.
        Sliderset.Value = viewModel.ShakeThreshold;
    }

	protected override void OnAppearing()
    {
        base.OnAppearing();

        // replaceText chooses between the Game variants of the resource strings and the plain
        // ones.
        if (viewModel.model.replaceText) {

            Title = ObjectionApp.Resources.Strings.AppResources.PauseTitleGame;
            HighSensitivityControl.Text = ObjectionApp.Resources.Strings.AppResources.HighSensitivityGame;
            LowSensitivityControl.Text = ObjectionApp.Resources.Strings.AppResources.LowSensitivityGame;

        } else if (!viewModel.model.replaceText) {

            Title = ObjectionApp.Resources.Strings.AppResources.PauseTitle;
            HighSensitivityControl.Text = ObjectionApp.Resources.Strings.AppResources.HighSensitivity;
            LowSensitivityControl.Text = ObjectionApp.Resources.Strings.AppResources.LowSensitivity;

        }


        // The images are redrawn from the view model every time the page shows, so they match its
        // current values and not only the ones the tap handlers last set.
        UpdateRole();
        UpdateRoleLanguage();
        UpdateVoiceStyle();
        UpdateBgmSet();

        // The state stays at 2 while this page is in use, and ContentPage_Unloaded resets it to 0.
        viewModel.ObjectionPlayingState = 2;
    }

    void OnSliderValueChanged(object sender, ValueChangedEventArgs e)
    {
        viewModel.ShakeThreshold = e.NewValue;
        Preferences.Set("ShakeThreshold", e.NewValue);
    }
    void Role_Left(System.Object sender, System.EventArgs e)
    {
        // The role only goes down when it is between 1 and 8, so 0 is the lower stop. For example,
        // 3 becomes 2 and RoleImageList[2] is shown.
        if (viewModel.RoleSet > 0 && viewModel.RoleSet <=8) {
            viewModel.RoleSet -= 1;
            role_img.Source = ResourceArray.RoleImageList[viewModel.RoleSet];
        }
        // Roles above 2 always keep voice style 0 and the action1.png image.
        if (viewModel.RoleSet > 2) {
            viewModel.VoiceStyleState = 0;
            voice_style_button.Source = "action1.png";
        }
    }
    void Role_Right(System.Object sender, System.EventArgs e)
    {
        // The role only goes up when it is between 0 and 7, so 8 is the upper stop, and
        // RoleImageList needs at least nine entries.
        if (viewModel.RoleSet >= 0 && viewModel.RoleSet < 8) {
            viewModel.RoleSet += 1;
            role_img.Source = ResourceArray.RoleImageList[viewModel.RoleSet];
        }
        if (viewModel.RoleSet > 2) {
            viewModel.VoiceStyleState = 0;
            voice_style_button.Source = "action1.png";
        }
    }

    void language_set_Clicked(System.Object sender, System.EventArgs e)
    {
        // The language cycles 0, 1, 2, then back to 0.
        if (viewModel.RoleLanguageState == 2) {
            viewModel.RoleLanguageState = 0;
        } else { viewModel.RoleLanguageState += 1; }
        language_set_button.Source = ResourceArray.LanguageImageList[viewModel.RoleLanguageState]??"";
    }

    void voice_style_Clicked(System.Object sender, System.EventArgs e)
    {
        // The style cycles 0, 1, 2, 0. The role check afterwards overrides it, so a role of 5
        // always stays at 0.
        if (viewModel.VoiceStyleState == 2) {
            viewModel.VoiceStyleState = 0;
        } else { viewModel.VoiceStyleState += 1; }

        if (viewModel.RoleSet > 2) {
            viewModel.VoiceStyleState = 0;
        }

        voice_style_button.Source = ResourceArray.VoiceStyleImageList[viewModel.VoiceStyleState]??"";
    }

    void bgm_set_Clicked(System.Object sender, System.EventArgs e)
    {
        // Music toggles between 0 and 1, and switching it off also clears objection.
        if (viewModel.BgmSetState == 1) {
            viewModel.BgmSetState = 0;
            objection = 0;
        } else { viewModel.BgmSetState += 1; }
        bgm_set_button.Source = ResourceArray.BGMImageList[viewModel.BgmSetState]??"";
    }

    void UpdateRole()
    {
        role_img.Source = ResourceArray.RoleImageList[viewModel.RoleSet];
    }

    void UpdateRoleLanguage()
    {
        language_set_button.Source = ResourceArray.LanguageImageList[viewModel.RoleLanguageState]??"";
    }

    void UpdateVoiceStyle()
    {
        voice_style_button.Source = ResourceArray.VoiceStyleImageList[viewModel.VoiceStyleState]??"";
    }

    void UpdateBgmSet()
    {
        bgm_set_button.Source = ResourceArray.BGMImageList[viewModel.BgmSetState]??"";
    }

    void UpdateBgm()
    {
        // This only reads objection into a discard when bgm_set_state is 1, and changes nothing.
        if (bgm_set_state == 1) {
            _ = objection;
        }
    }

	private async void about_button_Clicked(System.Object sender, System.EventArgs e)
	{
		await Browser.OpenAsync("https://objection-app.example/", BrowserLaunchMode.SystemPreferred);
	}

    private async void feedback_button_Clicked(System.Object sender, System.EventArgs e)
    {
        await Browser.OpenAsync("https://objection-app.example/help/feedback.html", BrowserLaunchMode.SystemPreferred);
    }

    private async void setting_button_Clicked(System.Object sender, System.EventArgs e)
    {
        // A SettingsPage is resolved from the container on each push, and GetRequiredService
        // throws if none is registered.
        await Navigation.PushAsync(serviceProvider.GetRequiredService<SettingsPage>());
    }

    private void close_button_Clicked(System.Object sender, System.EventArgs e)
    {
        Application.Current.Quit();
    }

    private void ContentPage_Unloaded(System.Object sender, System.EventArgs e)
    {
        // Leaving the page returns the playing state from 2 to 0.
        viewModel.ObjectionPlayingState = 0;
    }
}
