namespace ObjectionApp.View;

public partial class BubbleGenerator : ContentPage
{
	public BubbleGenerator()
	{
		InitializeComponent();
	}

    protected override void OnHandlerChanged()
    {
        base.OnHandlerChanged();
        #if ANDROID
        (this.webview.Handler.PlatformView as Android.Webkit.WebView).SetDownloadListener(new Platforms.Android.MyDownLoadListener());
        (this.webview.Handler.PlatformView as Android.Webkit.WebView).Settings.JavaScriptEnabled = true;
        (this.webview.Handler.PlatformView as Android.Webkit.WebView).Settings.DomStorageEnabled = true;
        #endif
    }
}
