using JalmeRio.Enums;
using JalmeRio.Services.Connections;
using JalmeRio.ViewControls;
using JalmeRio.ViewModels;

namespace JalmeRio.Views
{
  public partial class LiveGraphPage : ContentPage, IDisposable
  {
    public LiveGraphPage()
    {
      InitializeComponent();
    }

    public void Dispose()
    {
      // Only a LiveGraphViewModel binding context is disposed; a null or other context is left
      // alone.
      if (BindingContext is LiveGraphViewModel vm)
      {
        vm.Dispose();
      }
      GC.SuppressFinalize(this);
    }
  }
}
