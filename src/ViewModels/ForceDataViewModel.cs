using CommunityToolkit.Mvvm.Input;
using JalmeRio.Enums;
using JalmeRio.Resources.Strings;
using JalmeRio.Services.Connections;

namespace JalmeRio.ViewModels;

public partial class ForceDataViewModel : DataViewModel
{
	public ForceDataViewModel(ConnectionService connection) : base(NavigationTargets.ForceDataPage, connection)
	{
	}

	public override string FilePrefix => "force";

	/// <summary>Adds the value the gauge shows as a reading.</summary>
	[RelayCommand]
	private async Task AddFromPrint()
	{
		if (!RequireGauge())
			return;

		try
		{
			AddReadings([await Connection.Client!.GetDisplayedAsync()]);
		}
		catch (Exception ex)
		{
			Toast(string.Format(AppResources.err_gauge, ex.Message));
		}
	}

	/// <summary>Adds a reading taken elsewhere, such as the live graph's maximum.</summary>
	public void AddReading(Records.ReadingRecord reading) => AddReadings([reading]);
}
