using JalmeRio.Interfaces;

namespace JalmeRio.Services;

public class UiService : IUiService
{
	public Task DisplayAlertAsync(string title, string message, string cancel)
	{
		// Without a Shell, falls back to the first window's page; with no page, the alert is
		// skipped.
		var page = Shell.Current?.CurrentPage ?? Application.Current?.Windows.FirstOrDefault()?.Page;
		return page == null ? Task.CompletedTask : page.Dispatcher.DispatchAsync(() => page.DisplayAlertAsync(title, message, cancel));
	}
}
