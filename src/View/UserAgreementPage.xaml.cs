/*
 * Shows the user agreement on a page that the back button cannot leave: refusing quits the app,
 * while agreeing awaits Service.HttpClientService.Addtotalinstalled, records that the first run is
 * over and closes the page if it is on the modal stack.
 */
using System.Text.Json;
namespace ObjectionApp.View;

public partial class UserAgreementPage : ContentPage
{
	public UserAgreementPage()
	{
		InitializeComponent();
    }

	/// <summary>
	/// 拒绝使用
	/// </summary>
    private void Button_No(object sender, EventArgs e)
    {
        Application.Current.Quit();
    }

    /// <summary>
    /// 同意
    /// </summary>
    private async void Button_Yes(object sender, EventArgs e)
    {
		await Service.HttpClientService.Addtotalinstalled();

 		// Runs only after the awaited call has finished, so if that call throws, the flag stays
 		// unset and the agreement stays on screen.
 		Preferences.Set("IsFirstRun", false);

        if (Navigation.ModalStack.Count > 0)
        {
            await Navigation.PopModalAsync();
        }
    }

    /// <summary>
    /// 拦截返回按钮事件
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        // 阻止返回按钮默认行为
        return true;
    }
}
