/*
 * A reusable settings card that shows a header and a description through bindable properties and
 * wraps an inner switch named Switcher. Pages subscribe to SwitchToggled to react to changes and
 * call OpenSwitch to change the switch from code.
 */
namespace ObjectionApp.Controls;

public partial class SettingsCardControl : ContentView
{
    #region CardControl

    public SettingsCardControl()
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

    #endregion CardProperties
    
    #region CardSwitchControl
    /// <summary>
    /// The accessors attach handlers directly to Switcher.Toggled, so subscribers receive the inner
    /// Switch as sender rather than this card.
    /// </summary>
    public event EventHandler<ToggledEventArgs> SwitchToggled
    {
        add => Switcher.Toggled += value;
        remove => Switcher.Toggled -= value;
    }

    public void OpenSwitch()
    {
        // This flips the current state rather than setting it to true. Changing IsToggled raises
        // Toggled, so every SwitchToggled handler runs just as it would for a user tap.
        Switcher.IsToggled = !Switcher.IsToggled;
    }
    
    #endregion CardSwitchControl
}
