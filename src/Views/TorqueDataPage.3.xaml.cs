// Views/TorqueDataPage.xaml.cs
using Microsoft.Extensions.Logging;
using Microsoft.Maui.Controls;
using JalmeRio.ViewModels;
using JalmeRio.Utilities;
using System;

namespace JalmeRio.Views;

public partial class TorqueDataPage : ContentPage, IDisposable {
    [LoggerMessage(Level = LogLevel.Error, Message = "Torque Data Page Error: {Message}")]
    partial void LogTorqueDataPageError(string Message);
    
    
    /// <summary>
    /// Resolves the view model from the service container and makes it the binding source; the
    /// bindings declared in the page's markup read from it.
    /// </summary>
    public TorqueDataPage() {
        try {
            InitializeComponent();
            _viewModel = ServiceHelper.GetRequiredService<TorqueDataViewModel>();
            BindingContext = _viewModel;
            
            // Unloading schedules the page for disposal instead of freeing it at once, and
            // returning to the page cancels that schedule, so leaving and coming straight back
            // keeps the same visual elements.
            this.Unloaded += (s, e) => PageDisposalManager.SchedulePage(this);
            this.NavigatedTo += (s, e) => PageDisposalManager.CancelDisposal(this);
        }
        catch (InvalidOperationException invalidOperationException) {
            _logger.LogException(invalidOperationException);
        }
        
    }
    
    public void Dispose()
    {
        PageDisposalManager.SchedulePage(this);
        GC.SuppressFinalize(this);
        // Each named element is null-checked before disposal, so elements that were never created
        // are skipped.
        NavBarOverlay?.Dispose();
        NavBarMenu?.Dispose();
        PageTitle?.Dispose();
        AverageReading?.Dispose();
        AverageReadingLabel?.Dispose();
        AverageReadingValue?.Dispose();
        AverageReadingSeverityIndicator?.Dispose();
        BleReading?.Dispose();
        BleReadingLabel?.Dispose();
        BleReadingValue?.Dispose();
        BleReadingSeverityIndicator?.Dispose();
        PlAverageReading?.Dispose();
        PlAverageReadingLabel?.Dispose();
        PlAverageReadingValue?.Dispose();
        PlAverageReadingSeverityIndicator?.Dispose();
        PlBleReading?.Dispose();
        PlBleReadingLabel?.Dispose();
        PlBleReadingValue?.Dispose();
        PlBleReadingSeverityIndicator?.Dispose();
        PlSerialReading?.Dispose();
        PlSerialReadingLabel?.Dispose();
        PlSerialReadingValue?.Dispose();
        PlSerialReadingSeverityIndicator?.Dispose();
        LcAverageReading?.Dispose();
        LcAverageReadingLabel?.Dispose();
        LcAverageReadingValue?.Dispose();
        LcAverageReadingSeverityIndicator?.Dispose();
        LcBleReading?.Dispose();
        LcBleReadingLabel?.Dispose();
        LcBleReadingValue?.Dispose();
        LcBleReadingSeverityIndicator?.Dispose();
        LcSerialReading?.Dispose();
        LcSerialReadingLabel?.Dispose();
        LcSerialReadingValue?.Dispose();
        LcSerialReadingSeverityIndicator?.Dispose();
    }
}
