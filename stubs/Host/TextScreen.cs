// Part of the stand-in MAUI platform: the "screen" of this machine. It renders the visible page as
// text and turns typed commands into taps and input on the page's elements.
using System.Globalization;
using System.Reflection;
using System.Text;
using CommunityToolkit.Maui.Behaviors;
using JalmeRio.ViewControls;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.Charts;
using Syncfusion.Maui.DataGrid;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Inputs;
using Syncfusion.Maui.Inputs.DropDownControls;
using Syncfusion.Maui.ListView;
using Syncfusion.Maui.TabView;

namespace JalmeRio.Host;

public static class TextScreen
{
	/// <summary>The visible elements of the page, each with its name (x:Name, field name or StyleId).</summary>
	public static List<(Element Element, string Name)> Visible(Element root)
	{
		var names = new Dictionary<Element, string>();
		var list = new List<(Element, string)>();
		void Walk(Element element)
		{
			if (element is VisualElement { IsVisible: false })
				return;
			foreach (var field in Fields(element.GetType()))
				if (field.GetValue(element) is Element child && !names.ContainsKey(child))
					names[child] = field.Name.StartsWith('<') ? field.Name[1..field.Name.IndexOf('>')] : field.Name;
			list.Add((element, names.GetValueOrDefault(element) ?? element.StyleId ?? CommandName(element)));
			// What the platform does for an element it puts on the screen.
			if (element is VisualElement visual && !(bool)IsLoadedFired.GetValue(visual)!)
				SendLoaded.Invoke(visual, null);
			IEnumerable<Element> children = element is ButtonBase button
				? button.ContentView is { } view ? [view] : []
				: ((IVisualTreeElement)element).GetVisualChildren().OfType<Element>();
			foreach (var child in children)
				Walk(child);
		}
		Walk(root);
		return list;
	}

	private static readonly PropertyInfo IsLoadedFired = typeof(VisualElement).GetProperty("IsLoadedFired", BindingFlags.Instance | BindingFlags.NonPublic)!;
	private static readonly MethodInfo SendLoaded = typeof(VisualElement).GetMethod("SendLoaded", BindingFlags.Instance | BindingFlags.NonPublic, Type.EmptyTypes)!;

	public static string Render(Page page)
	{
		var text = new StringBuilder();
		var inButton = new HashSet<Element>();
		foreach (var (element, name) in Visible(page))
		{
			if (element.Parent != null && inButton.Contains(element.Parent))
			{
				inButton.Add(element);
				continue;
			}
			var line = element switch
			{
				SfRadioButton radio => $"({(radio.IsChecked ? "*" : " ")}) {name} {radio.Text}",
				SfListView list => $"{name}: {string.Join(" | ", (list.ItemsSource ?? Array.Empty<object>()).Cast<object>().Select((item, i) => $"{i}{(Equals(item, list.SelectedItem) ? "*" : "")} {item}"))}",
				SfTabItem tab => $"<tab {tab.Header}{(tab.Content?.Parent != null ? " *" : "")}>",
				ToggleButton toggle => $"[{(toggle.IsChecked == true ? "x" : " ")}] {name} {toggle.Text}",
				SfButton button => $"[{name}: {ButtonText(button)}]{(button.IsEnabled ? "" : " (disabled)")}",
				SfSwitch sw => $"{name}: ({(sw.IsOn == true ? "on" : "off")})",
				DropDownListBase combo => $"{name}: <{combo.DisplayText(combo.SelectedItem)}> of {string.Join(" | ", (combo.ItemsSource ?? Array.Empty<object>()).Cast<object>().Select(combo.DisplayText))}",
				SfNumericEntry entry => $"{name} = {entry.Value?.ToString(CultureInfo.InvariantCulture) ?? "(empty)"}",
				SfCartesianChart chart => $"{name}: {chart.Title} [{string.Join(" ", chart.Series.SelectMany(c => c.YValues()).Select(v => v.ToString("F2", CultureInfo.InvariantCulture)))}]"
					+ string.Concat(chart.Annotations.Where(a => a.IsVisible).Select(a => $" {a.Text} {a.Y1.ToString(CultureInfo.InvariantCulture)}")),
				SfDataGrid grid => $"{name}: {string.Join(" | ", grid.Columns.Select(c => c.HeaderText))}"
					+ string.Concat(grid.Rows().Select(row => "\n  " + string.Join(" | ", row))),
				SfBusyIndicator busy => busy.IsRunning ? $"(busy) {busy.Title}" : null,
				Label { GestureRecognizers.Count: > 0 } link => $"<{link.Text}>",
				Label label when Shown(label.Text) && !(label.Parent?.Parent is ToastView or Border { Parent: ToastView }) => label.Text,
				ToastView toast => $"~ toast: {((toast.Content as Border)?.Content as Label)?.Text} ~",
				_ => null
			};
			if (element is ButtonBase)
				inButton.Add(element);
			if (line != null)
				text.AppendLine(line);
		}
		return text.ToString();
	}

	/// <summary>An unnamed button is named after the view model command it runs.</summary>
	private static string CommandName(Element element) =>
		element is SfButton { Command: { } command, BindingContext: { } context }
			? context.GetType().GetProperties().FirstOrDefault(p => ReferenceEquals(p.GetValue(context), command))?.Name ?? ""
			: "";

	/// <summary>Icon-font glyphs (private use characters) show as nothing here.</summary>
	private static bool Shown(string? text) => !string.IsNullOrWhiteSpace(text) && text.Any(c => c < '\uE000' || c > '\uF8FF');

	private static string ButtonText(ButtonBase button)
	{
		if (button.ContentView == null)
			return Shown(button.Text) ? button.Text : ToolTipProperties.GetText(button)?.ToString() ?? "";
		var parts = Visible(button.ContentView).Select(e => e.Element switch
		{
			Label label => label.Text,
			Image { Source: FileImageSource file } image => $"{file.File}{string.Concat(image.Behaviors.OfType<IconTintColorBehavior>().Select(t => $" {t.TintColor?.ToArgbHex()}"))}",
			_ => null
		}).Where(Shown);
		return string.Join(" ", parts.DefaultIfEmpty(Shown(button.Text) ? button.Text : ToolTipProperties.GetText(button)?.ToString() ?? ""));
	}

	/// <summary>Runs one typed command on the page; returns false for quit.</summary>
	public static bool Command(Page page, string line)
	{
		var words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return true;
		switch (words[0])
		{
			case "quit":
				return false;
			case "show":
				break;
			case "size" when words.Length == 3 && double.TryParse(words[1], out var w) && double.TryParse(words[2], out var h):
				((IWindow)HostPlatform.Window).FrameChanged(new Rect(0, 0, w, h));
				break;
			case "tap" when words.Length >= 2:
				Tap(Find(page, string.Join(' ', words[1..])));
				break;
			case "enter" when words.Length >= 2:
				Enter(Find(page, words[1]), words.Length == 3 ? words[2] : "");
				break;
			case "pick" when words.Length == 3 && int.TryParse(words[2], out var index):
				Pick(Find(page, words[1]), index);
				break;
			default:
				Console.WriteLine("commands: show | tap NAME | enter NAME VALUE | pick NAME N | size W H | quit");
				break;
		}
		return true;
	}

	/// <summary>Finds a visible element by its name, else by the text it shows.</summary>
	public static Element Find(Page page, string name)
	{
		var visible = Visible(page);
		return visible.FirstOrDefault(e => e.Name == name).Element
			?? visible.FirstOrDefault(e => e.Element is Label label && label.Text == name).Element
			?? visible.FirstOrDefault(e => e.Element is ButtonBase button && ButtonText(button) == name).Element
			?? throw new ArgumentException($"no visible element named '{name}'");
	}

	public static void Tap(Element element)
	{
		switch (element)
		{
			case SfButton button:
				button.SendClicked();
				break;
			case SfRadioButton radio:
				radio.Check();
				break;
			case SfTabItem tab:
				tab.Select();
				break;
			case ToggleButton toggle:
				toggle.Toggle();
				break;
			case SfSwitch sw:
				sw.Toggle();
				break;
			case View view:
				// A tapped element without its own gesture is a tap on the first parent with one.
				for (Element? e = view; e != null; e = e.Parent)
				{
					// Only the first TapGestureRecognizer on each view counts, and its Tapped
					// event is never raised. Its command runs only when CanExecute allows, whereas
					// a tap on a device also raises Tapped.
					var tap = (e as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
					if (tap != null)
					{
						if (tap.Command?.CanExecute(tap.CommandParameter) == true)
							tap.Command.Execute(tap.CommandParameter);
						return;
					}
					if (e.Parent is ButtonBase)
					{
						Tap(e.Parent);
						return;
					}
				}
				throw new ArgumentException("nothing happens on tapping that element");
		}
	}

	public static void Enter(Element element, string value)
	{
		switch (element)
		{
			case DropDownListBase combo:
				combo.SelectedItem = (combo.ItemsSource ?? Array.Empty<object>()).Cast<object>().FirstOrDefault(i => combo.DisplayText(i) == value)
					?? throw new ArgumentException($"'{value}' is not in the list");
				break;
			case SfNumericEntry entry:
				// The value is parsed with the invariant culture, so the decimal separator is
				// always a point. Completed is raised at once, whereas on a device the user types
				// the value and the return key raises Completed.
				entry.Value = string.IsNullOrEmpty(value) ? null : double.Parse(value, CultureInfo.InvariantCulture);
				entry.SendCompleted();
				break;
			case InputView input:
				input.Text = value;
				break;
			default:
				throw new ArgumentException("that element takes no input");
		}
	}

	public static void Pick(Element element, int index)
	{
		var property = element.GetType().GetProperty("ItemsSource");
		var items = (property?.GetValue(element) as System.Collections.IEnumerable)?.Cast<object>().ToList()
			?? throw new ArgumentException("that element has no list");
		element.GetType().GetProperty("SelectedItem")!.SetValue(element, items[index]);
	}

	private static IEnumerable<FieldInfo> Fields(Type? type)
	{
		for (; type != null && type != typeof(Element); type = type.BaseType)
			foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
				if (typeof(Element).IsAssignableFrom(field.FieldType))
					yield return field;
	}
}
