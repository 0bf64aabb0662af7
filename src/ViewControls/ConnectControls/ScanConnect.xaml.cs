/*
 * Lets the user pick a USB or Bluetooth connection and a device, and forwards those choices to the
 * ConnectionViewModel held in BindingContext. On Loaded it restores the radio choice from
 * Preferences and preselects the first device match, disabling Connect when there is none. Radio
 * state changes and list selection changes are pushed into the view model. Public methods let the
 * hosting page adjust layout, colors, enabled state and button text.
 */
using JalmeRio.Models;
using JalmeRio.ViewModels;
using System.Runtime.CompilerServices;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.DataGrid;
using Syncfusion.Maui.ListView;
using Syncfusion.Maui.TabView;

namespace JalmeRio.ViewControls.ConnectControls;

public partial class ScanConnect : ContentView
{

    /// <summary>
    /// Null when BindingContext is unset; a BindingContext of any other type makes the cast throw.
    /// </summary>
    private ConnectionViewModel DCViewModel
    {
		get { return (ConnectionViewModel)BindingContext; }
	}

    /// <summary>
    /// The resource is looked up when the control is created, so the key must already exist in the
    /// application resources.
    /// </summary>
    private Color _connectBackground = (Color)Application.Current.Resources["LightBackground"];
    public Color ConnectBackground
    {
        get => _connectBackground;
        set
        {
            _connectBackground = value;
            OnPropertyChanged(nameof(ConnectBackground));
        }
    }

    private Color _connectText = (Color)Application.Current.Resources["Gray500"];
    public Color ConnectText
    {
        get => _connectText;
        set
        {
            _connectText = value;
            OnPropertyChanged(nameof(ConnectText));
        }
    }
    
    public ScanConnect()
	{
		InitializeComponent();
        // Setup waits for Loaded so it reads BindingContext as it is when the view appears, not at
        // construction.
        this.Loaded += ScanConnect_Loaded;

    }
    private void ScanConnect_Loaded(object sender, EventArgs e)
    {
        InitializeRadioButton();

        // A missing view model or match list gives a null selection rather than an exception.
        DeviceListView.SelectedItem = DCViewModel?.DeviceMatches?.FirstOrDefault();
        // Also covers a first item that is not a DeviceMatch, which would leave Connect with
        // nothing usable.
        if ( DeviceListView.SelectedItem == null || DeviceListView.SelectedItem is not DeviceMatch )
        {
            ConnectButton.IsEnabled = false;
        }
    }
    private void InitializeRadioButton()
	{
        // The default of true means USB is checked when the preference has never been stored.
        if (Preferences.Get("IsUSBConnection", true))
        {
            USBRadioButton.IsChecked = true;
            BTRadioButton.IsChecked = false;

        }
        else
        {
            USBRadioButton.IsChecked = false;
            BTRadioButton.IsChecked = true;
        }
    }

    public void ShowRadioButtons(bool show)
    {
        RadioButtonsGrid.IsVisible = show;

        // The top row is 150 units tall with the radio buttons shown and 50 when they are hidden.
        if (show)
        {
            ScanConnectControls.RowDefinitions[0].Height = new GridLength(150);
        }
        else
        {
            ScanConnectControls.RowDefinitions[0].Height = new GridLength(50);
        }
    }

    public void SetRadioButtonColors(Color usbColor, Color btColor)
    {
        // USB RadioButton
        USBRadioButtonBorder.Stroke = usbColor;
        USBRadioButton.TextColor = usbColor;
        USBRadioButtonLabel.TextColor = usbColor;

        // BT RadioButton
        BTRadioButtonBorder.Stroke = btColor;
        BTRadioButton.TextColor = btColor;
        BTRadioButtonLabel.TextColor = btColor;
    }

    public void EnableRadioButtons(bool enabled)
    {
        USBRadioButton.IsEnabled = enabled;
        BTRadioButton.IsEnabled = enabled;
    }

    public void ConnectButtonText(string text)
    {
        ConnectButton.Text = text;
    }

    /// <summary>
    /// These setters raise change notifications, so bindings on ConnectBackground and ConnectText
    /// refresh.
    /// </summary>
    public void ConnectButtonColors(Color bg, Color text)
    {
        ConnectBackground = bg;
        ConnectText = text;
    }

    private void USBRadioButton_StateChanged(object sender, StateChangedEventArgs e)
    {
        UpdateViewModel();
    }

    private void BTRadioButton_StateChanged(object sender, StateChangedEventArgs e)
    {
        UpdateViewModel();
    }

    private void UpdateViewModel()
    {
        if (DCViewModel != null)
        {
            // Both flags are written before ConnectionTypeChanged, so the view model sees the pair
            // together; one toggle can change both buttons and run this once per button.
            DCViewModel.UsbSerialChecked = USBRadioButton.IsChecked;
            DCViewModel.BluetoothChecked = BTRadioButton.IsChecked;
            DCViewModel.ConnectionTypeChanged();
        }
    }

    private void DeviceListView_SelectionChanged(object sender, ItemSelectionChangedEventArgs e)
    {
        if (DCViewModel == null) return;

        // Only the first added item is used; an empty list or a non-DeviceMatch item falls through
        // to CanConnect(false).
        if (e.AddedItems != null && e.AddedItems.Count > 0)
        {
            if (e.AddedItems[0] is DeviceMatch selectedDevice)
            {
                DCViewModel.SelectedDevice = selectedDevice;

                // A device with a COM port is processed right away
                if (!string.IsNullOrEmpty(selectedDevice.ComPort))
                {
                    // The device Id is passed, not the COM port.
                    DCViewModel.ProcessDeviceInfo(selectedDevice.Id);
                }
                else
                {
                    // No COM port: reset device info
                    DCViewModel.ResetDeviceInfo();
                }

                DCViewModel.CanConnect(true);
                return;
            }
        }

        // No selection
        DCViewModel.CanConnect(false);
    }



}
