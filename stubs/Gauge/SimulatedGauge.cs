// Stand-in for the gauge itself (a device): a simulated force gauge (Garmetor) or torque tester
// (Ediron) that answers the app's line protocol over a stream. Its readings come from its own
// state: the displayed value walks at random, and each finished test leaves a peak in memory.
using System.Globalization;
using System.Text;

namespace JalmeRio.Gauge;

public sealed class SimulatedGauge(string brand, string model, string serial)
{
	private readonly Random _random = new();
	private readonly List<double> _memory = new();
	private double? _value;

	public bool IsTorqueTester => brand == "Ediron";
	public string Unit => IsTorqueTester ? "Nm" : "N";
	private double Range => IsTorqueTester ? 10 : 50;

	/// <summary>Readings stored before the app connects: a few finished tests.</summary>
	public void RunTests(int count)
	{
		lock (_memory)
			for (int i = 0; i < count; i++)
				_memory.Add(Peak());
	}

	/// <summary>Answers the protocol on the stream until it ends or the token is cancelled.</summary>
	public async Task ServeAsync(Stream stream, CancellationToken cancellationToken)
	{
		var reader = new StreamReader(stream, Encoding.ASCII);
		var writeLock = new SemaphoreSlim(1, 1);
		using var session = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
		CancellationTokenSource? live = null;

		async Task Write(params string[] lines)
		{
			await writeLock.WaitAsync(session.Token);
			try
			{
				await stream.WriteAsync(Encoding.ASCII.GetBytes(string.Concat(lines.Select(l => l + "\r\n"))), session.Token);
				await stream.FlushAsync(session.Token);
			}
			finally
			{
				writeLock.Release();
			}
		}

		// A torque tester sends the peak of each test as it finishes.
		if (IsTorqueTester)
			_ = Repeat(() => TimeSpan.FromSeconds(2 + 2 * _random.NextDouble()), () =>
			{
				var peak = Peak();
				lock (_memory)
					_memory.Add(peak);
				return Write(Format(peak));
			}, session.Token);

		try
		{
			while (await reader.ReadLineAsync(session.Token) is { } line)
			{
				switch (line.Trim())
				{
					case "INFO":
						await Write($"{brand},{model},{serial},{Unit}");
						break;
					case "?":
						await Write(Format(Step()));
						break;
					case "MEM":
						string[] stored;
						lock (_memory)
							stored = _memory.Select(Format).ToArray();
						await Write([.. stored, "END"]);
						break;
					case "LIVE 1":
						await Write("OK");
						live ??= CancellationTokenSource.CreateLinkedTokenSource(session.Token);
						_ = Repeat(() => TimeSpan.FromMilliseconds(100), () => Write(Format(Step())), live.Token);
						break;
					case "LIVE 0":
						live?.Cancel();
						live = null;
						await Write("OK");
						break;
					default:
						await Write("ERR");
						break;
				}
			}
		}
		catch (OperationCanceledException)
		{
		}
		catch (IOException)
		{
			// The other end went away.
		}
		finally
		{
			session.Cancel();
		}
	}

	private static async Task Repeat(Func<TimeSpan> interval, Func<Task> action, CancellationToken token)
	{
		try
		{
			while (true)
			{
				await Task.Delay(interval(), token);
				await action();
			}
		}
		catch (Exception)
		{
			// Stopped, or the stream ended.
		}
	}

	/// <summary>The displayed value takes a random step, staying within the gauge's range.</summary>
	private double Step()
	{
		lock (_random)
			return (_value = Math.Clamp((_value ?? Range / 4) + (_random.NextDouble() - 0.4) * Range / 25, 0, Range)).Value;
	}

	private double Peak()
	{
		lock (_random)
			return Range * (0.5 + 0.4 * _random.NextDouble());
	}

	private string Format(double value) => $"{value.ToString("F2", CultureInfo.InvariantCulture)} {Unit}";
}
