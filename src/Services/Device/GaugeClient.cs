using System.Globalization;
using System.Text;
using JalmeRio.ViewModels.Records;

namespace JalmeRio.Services.Device;

/// <summary>
/// What the gauge says of itself in answer to INFO.
/// </summary>
public record GaugeInfo(string Brand, string Model, string Serial, string Unit);

/// <summary>
/// The gauge's line protocol over a link's byte stream. Lines are ASCII and end with CR LF.
/// INFO answers "brand,model,serial,unit"; ? answers the displayed reading ("12.34 N"); MEM
/// answers the stored readings, one a line, then END; LIVE 1 and LIVE 0 answer OK and start or
/// stop a reading line every 100 ms. Reading lines that answer no command (live readings, a torque
/// tester's peak of each finished test) are raised as ReadingReceived.
/// </summary>
public sealed class GaugeClient : IDisposable
{
	public static readonly TimeSpan AnswerTimeout = TimeSpan.FromSeconds(2);

	private readonly Stream _stream;
	private readonly IDisposable? _owner;
	private readonly StreamReader _reader;
	private readonly SemaphoreSlim _commandLock = new(1, 1);
	private readonly CancellationTokenSource _stop = new();
	private Pending? _pending;

	public GaugeClient(Stream stream, IDisposable? owner = null)
	{
		_stream = stream;
		_owner = owner;
		_reader = new StreamReader(stream, Encoding.ASCII);
		_ = Task.Run(ReadLinesAsync);
	}

	public bool IsOpen { get; private set; } = true;

	public event Action<ReadingRecord>? ReadingReceived;

	/// <summary>Raised once when the link ends, whoever ended it.</summary>
	public event Action? Closed;

	public async Task<GaugeInfo> GetInfoAsync()
	{
		var line = (await SendAsync("INFO", line => line.Contains(',') ? Answer.Last : Answer.NotMine))[0];
		var parts = line.Split(',');
		if (parts.Length != 4 || parts.Any(string.IsNullOrWhiteSpace))
			throw new FormatException($"Malformed device information: '{line}'");
		return new GaugeInfo(parts[0].Trim(), parts[1].Trim(), parts[2].Trim(), parts[3].Trim());
	}

	public async Task<ReadingRecord> GetDisplayedAsync() =>
		ParseReading((await SendAsync("?", line => Answer.Last))[0]);

	public async Task<List<ReadingRecord>> GetMemoryAsync()
	{
		var lines = await SendAsync("MEM", line => line == "END" ? Answer.Last : Answer.Part);
		return lines.Take(lines.Count - 1).Select(ParseReading).ToList();
	}

	public Task SetLiveAsync(bool on) =>
		SendAsync(on ? "LIVE 1" : "LIVE 0", line => line == "OK" ? Answer.Last : Answer.NotMine);

	/// <summary>Parses a reading line: a number, a space and the unit.</summary>
	public static ReadingRecord ParseReading(string line)
	{
		var parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length != 2 || !double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var value))
			throw new FormatException($"Malformed reading: '{line}'");
		return new ReadingRecord(value, parts[1], DateTime.Now);
	}

	private enum Answer { NotMine, Part, Last }

	private sealed class Pending(Func<string, Answer> accepts)
	{
		public Func<string, Answer> Accepts { get; } = accepts;
		public List<string> Lines { get; } = new();
		public TaskCompletionSource<List<string>> Done { get; } = new(TaskCreationOptions.RunContinuationsAsynchronously);
	}

	private async Task<List<string>> SendAsync(string command, Func<string, Answer> accepts)
	{
		await _commandLock.WaitAsync();
		try
		{
			if (!IsOpen)
				throw new IOException("The gauge is not connected.");
			var pending = new Pending(accepts);
			_pending = pending;
			var bytes = Encoding.ASCII.GetBytes(command + "\r\n");
			await _stream.WriteAsync(bytes);
			await _stream.FlushAsync();
			try
			{
				return await pending.Done.Task.WaitAsync(AnswerTimeout);
			}
			catch (TimeoutException)
			{
				throw new TimeoutException($"The gauge did not answer {command} in time.");
			}
		}
		finally
		{
			_pending = null;
			_commandLock.Release();
		}
	}

	private async Task ReadLinesAsync()
	{
		try
		{
			while (await _reader.ReadLineAsync(_stop.Token) is { } line)
				if (line.Length > 0)
					Handle(line);
		}
		catch (Exception)
		{
			// A read that fails ends the link the same way as the end of the stream.
		}
		IsOpen = false;
		_pending?.Done.TrySetException(new IOException("The gauge link ended."));
		Closed?.Invoke();
	}

	private void Handle(string line)
	{
		var pending = _pending;
		var answer = pending?.Accepts(line) ?? Answer.NotMine;
		if (answer != Answer.NotMine)
		{
			pending!.Lines.Add(line);
			if (answer == Answer.Last)
				pending.Done.TrySetResult(pending.Lines);
			return;
		}

		ReadingRecord reading;
		try
		{
			reading = ParseReading(line);
		}
		catch (FormatException ex)
		{
			// A line that is neither the awaited answer nor a reading fails the command waiting.
			pending?.Done.TrySetException(ex);
			return;
		}
		ReadingReceived?.Invoke(reading);
	}

	public void Dispose()
	{
		_stop.Cancel();
		_stream.Dispose();
		_owner?.Dispose();
	}
}
