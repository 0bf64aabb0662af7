using Microsoft.Maui.Controls.Shapes;

namespace JalmeRio.ViewControls;

/// <summary>
/// A short message shown over the page. Messages queue up and are shown one after another, each
/// after its delay and for its duration.
/// </summary>
public class ToastView : ContentView
{
	private readonly Queue<(string Message, int Duration, int Delay)> _queue = new();
	private readonly Label _message;
	private bool _showing;

	public ToastView()
	{
		_message = new Label { Margin = new Thickness(16, 10) };
		_message.SetDynamicResource(Label.TextColorProperty, "LightBackground");
		var border = new Border { Content = _message, Margin = new Thickness(20), StrokeShape = new RoundRectangle { CornerRadius = 8 } };
		border.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryColor");
		Content = border;
		IsVisible = false;
	}

	public void EnqueueToast(string message, int duration, int delay)
	{
		_queue.Enqueue((message, duration, delay));
		if (!_showing)
			_ = ShowQueuedAsync();
	}

	private async Task ShowQueuedAsync()
	{
		_showing = true;
		while (_queue.TryDequeue(out var toast))
		{
			await Task.Delay(toast.Delay);
			_message.Text = toast.Message;
			IsVisible = true;
			await Task.Delay(toast.Duration);
			IsVisible = false;
		}
		_showing = false;
	}
}
