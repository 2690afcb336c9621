using System.Windows.Input;

namespace ObjectionApp.Controls;

public partial class SettingsTextControl : ContentView
{
    #region CardControl

    /// <summary>
    /// Builds the XAML layout. The bindable properties below only reach the visuals after this has
    /// run.
    /// </summary>
    public SettingsTextControl()
    {
        InitializeComponent();
    }

    #endregion CardControl

    #region CardProperties

    /// <summary>
    /// Holds the header's text.
    /// </summary>
    public static readonly BindableProperty TitleTextProperty =
        BindableProperty.Create(nameof(TitleText), typeof(string), typeof(SettingsCardControl), string.Empty);

    /// <summary>
    /// Gets or sets the header's text.
    /// </summary>
    public string TitleText
    {
        // Defaults to string.Empty, as declared in TitleTextProperty.
        get => (string)GetValue(TitleTextProperty);
        set => SetValue(TitleTextProperty, value);
    }

    /// <summary>
    /// Holds the description's text.
    /// </summary>
    public static readonly BindableProperty DescriptionTextProperty =
        BindableProperty.Create(nameof(DescriptionText), typeof(string), typeof(SettingsCardControl), string.Empty);

    /// <summary>
    /// Gets or sets the description's text.
    /// </summary>
    public string DescriptionText
    {
        get => (string)GetValue(DescriptionTextProperty);
        set => SetValue(DescriptionTextProperty, value);
    }

    /// <summary>
    /// Holds the command.
    /// </summary>
    public static readonly BindableProperty MyCommandProperty =
        BindableProperty.Create(nameof(MyCommand), typeof(ICommand), typeof(SettingsCardControl),
            null);

    /// <summary>
    /// Gets or sets the Command.
    /// </summary>
    public ICommand MyCommand
    {
        // The cast is safe for null, because ICommand is a reference type.
        get => (ICommand)GetValue(MyCommandProperty);
        set => SetValue(MyCommandProperty, value);
    }

    #endregion CardProperties

    /// <summary>
    /// Raised when the control is tapped.
    /// </summary>
    public event EventHandler<TappedEventArgs> GridTapped;

    void Grid_Tapped(object sender, TappedEventArgs e) => GridTapped?.Invoke(this, e);
}
