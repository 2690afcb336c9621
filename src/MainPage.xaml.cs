/*
 * Page whose button pushes the DI-resolved ObjectionPage onto the navigation stack; since
 * ObjectionPage is registered as a singleton, every click pushes the same instance.
 */
namespace ObjectionApp
{
    public partial class MainPage : ContentPage
    {
        readonly string platform = DeviceInfo.Platform.ToString();

        IServiceProvider serviceProvider;
        public MainPage(IServiceProvider _serviceProvider)
        {
            InitializeComponent();

            serviceProvider = _serviceProvider;
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(serviceProvider.GetRequiredService<ObjectionApp.View.ObjectionPage>()); //ページ推移
        }
    }

}
