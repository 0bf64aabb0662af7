namespace JalmeRio.Services;

public static class GeneralService
{
	public static double PercentOf(double value, double percent) => value * percent / 100;

	/// <summary>
	/// Removes the pages left under the one just shown, so going from page to page never stacks
	/// them.
	/// </summary>
	public static void PopPrevious()
	{
		var navigation = Shell.Current?.Navigation;
		if (navigation == null)
			return;

		var stack = navigation.NavigationStack;
		for (int i = stack.Count - 2; i >= 1; i--)
			navigation.RemovePage(stack[i]);
	}
}
