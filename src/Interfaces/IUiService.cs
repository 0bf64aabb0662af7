namespace JalmeRio.Interfaces;

/// <summary>
/// Shows alerts on the page in front, for services and pages that have no page of their own to
/// show them on.
/// </summary>
public interface IUiService
{
	Task DisplayAlertAsync(string title, string message, string cancel);
}
