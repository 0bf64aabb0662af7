// Part of the gauge stand-in: a pair of connected in-memory streams, what one writes the other
// reads; disposing one ends the other's reading. The simulated Bluetooth link is one such pair.
using System.Threading.Channels;

namespace JalmeRio.Gauge;

public sealed class DuplexStream : Stream
{
	private readonly Channel<byte[]> _incoming;
	private readonly Channel<byte[]> _outgoing;
	private byte[] _current = [];
	private int _offset;

	private DuplexStream(Channel<byte[]> incoming, Channel<byte[]> outgoing)
	{
		_incoming = incoming;
		_outgoing = outgoing;
	}

	public static (DuplexStream, DuplexStream) CreatePair()
	{
		var one = Channel.CreateUnbounded<byte[]>();
		var two = Channel.CreateUnbounded<byte[]>();
		return (new DuplexStream(one, two), new DuplexStream(two, one));
	}

	public override bool CanRead => true;
	public override bool CanWrite => true;
	public override bool CanSeek => false;
	public override long Length => throw new NotSupportedException();
	public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }

	public override async ValueTask<int> ReadAsync(Memory<byte> buffer, CancellationToken cancellationToken = default)
	{
		while (_offset == _current.Length)
		{
			if (!await _incoming.Reader.WaitToReadAsync(cancellationToken))
				return 0;
			if (_incoming.Reader.TryRead(out var chunk))
				(_current, _offset) = (chunk, 0);
		}
		var count = Math.Min(buffer.Length, _current.Length - _offset);
		_current.AsMemory(_offset, count).CopyTo(buffer);
		_offset += count;
		return count;
	}

	public override int Read(byte[] buffer, int offset, int count) => ReadAsync(buffer.AsMemory(offset, count)).AsTask().GetAwaiter().GetResult();

	public override Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken) =>
		ReadAsync(buffer.AsMemory(offset, count), cancellationToken).AsTask();

	public override void Write(byte[] buffer, int offset, int count)
	{
		// TryWrite on the unbounded channel fails only once the channel is completed, which
		// happens when either end is disposed.
		if (!_outgoing.Writer.TryWrite(buffer.AsSpan(offset, count).ToArray()))
			throw new IOException("The other end is closed.");
	}

	/// <summary>
	/// Flush has nothing to do because each Write has already queued its bytes for the other end as
	/// one chunk.
	/// </summary>
	public override void Flush()
	{
	}

	public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();

	public override void SetLength(long value) => throw new NotSupportedException();

	protected override void Dispose(bool disposing)
	{
		_outgoing.Writer.TryComplete();
		_incoming.Writer.TryComplete();
		base.Dispose(disposing);
	}
}
