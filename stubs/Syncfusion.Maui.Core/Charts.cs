// Stand-in for Syncfusion.Maui.Charts (a paid renderer that is not served here): a chart that keeps
// its series and line annotations, and draws them into a plain PNG image when asked for one.
using System.Collections;
using System.IO.Compression;

namespace Syncfusion.Maui.Charts;

public enum ImageFileFormat { Png, Jpeg }

public class ChartAxisTitle
{
	public string Text { get; set; } = "";
}

public class ChartAxis
{
	public ChartAxisTitle Title { get; set; } = new();
}

public class CategoryAxis : ChartAxis
{
}

public class NumericalAxis : ChartAxis
{
}

public class CartesianSeries : BindableObject
{
	public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CartesianSeries));

	public IEnumerable? ItemsSource { get => (IEnumerable?)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
	public string XBindingPath { get; set; } = "";
	public string YBindingPath { get; set; } = "";
	public Brush? Fill { get; set; }

	/// <summary>The Y values of the items, read through YBindingPath.</summary>
	public List<double> YValues() => (ItemsSource ?? Array.Empty<object>()).Cast<object>()
		.Select(item => Convert.ToDouble(item.GetType().GetProperty(YBindingPath)?.GetValue(item) ?? 0d)).ToList();
}

public class LineSeries : CartesianSeries
{
}

public class ColumnSeries : CartesianSeries
{
}

public class HorizontalLineAnnotation
{
	public double Y1 { get; set; }
	public Brush? Stroke { get; set; }
	public string Text { get; set; } = "";
	public bool IsVisible { get; set; } = true;
}

public class SfCartesianChart : View
{
	public object? Title { get; set; }
	public IList<ChartAxis> XAxes { get; } = new List<ChartAxis>();
	public IList<ChartAxis> YAxes { get; } = new List<ChartAxis>();
	public IList<CartesianSeries> Series { get; } = new List<CartesianSeries>();
	public IList<HorizontalLineAnnotation> Annotations { get; } = new List<HorizontalLineAnnotation>();

	/// <summary>
	/// Draws the series as lines through their points, and the visible annotations as horizontal
	/// lines, into a 640 by 360 PNG (the format asked for is always PNG here).
	/// </summary>
	public Task<Stream> GetStreamAsync(ImageFileFormat format)
	{
		// The image is always 640 by 360 and is drawn by this code, whatever the view's size. The
		// Syncfusion chart saves a picture of the chart as rendered, with its axes, titles and
		// annotation text, none of which are drawn here.
		const int width = 640, height = 360;
		var pixels = new byte[height, width * 3];
		for (int y = 0; y < height; y++)
			for (int x = 0; x < width * 3; x++)
				pixels[y, x] = 255;

		var lines = Annotations.Where(a => a.IsVisible).ToList();
		var values = Series.SelectMany(s => s.YValues()).Concat(lines.Select(a => a.Y1)).DefaultIfEmpty(0).ToList();
		double low = Math.Min(0, values.Min()), high = Math.Max(values.Max() * 1.1, low + 1);
		int Y(double value) => (int)Math.Round((height - 1) * (1 - (value - low) / (high - low)));

		void Plot(int x, int y, Color color)
		{
			if (x < 0 || x >= width || y < 0 || y >= height)
				return;
			pixels[y, x * 3] = (byte)(color.Red * 255);
			pixels[y, x * 3 + 1] = (byte)(color.Green * 255);
			pixels[y, x * 3 + 2] = (byte)(color.Blue * 255);
		}

		foreach (var line in lines)
			for (int x = 0; x < width; x++)
				Plot(x, Y(line.Y1), (line.Stroke as SolidColorBrush)?.Color ?? Colors.Red);

		// Every series here, ColumnSeries included, is drawn as a line through its points.
		// Syncfusion draws a column series as bars.
		foreach (var series in Series)
		{
			var points = series.YValues();
			var color = (series.Fill as SolidColorBrush)?.Color ?? Colors.Blue;
			for (int i = 0; i < points.Count; i++)
			{
				int x0 = points.Count == 1 ? width / 2 : i * (width - 1) / (points.Count - 1);
				int x1 = i + 1 < points.Count ? (i + 1) * (width - 1) / (points.Count - 1) : x0;
				int y0 = Y(points[i]), y1 = i + 1 < points.Count ? Y(points[i + 1]) : y0;
				int steps = Math.Max(Math.Abs(x1 - x0), Math.Abs(y1 - y0)) + 1;
				for (int step = 0; step <= steps; step++)
					for (int dx = -1; dx <= 1; dx++)
						Plot(x0 + (x1 - x0) * step / steps + dx, y0 + (y1 - y0) * step / steps, color);
			}
		}
		return Task.FromResult<Stream>(new MemoryStream(Png(pixels, width, height)));
	}

	private static byte[] Png(byte[,] pixels, int width, int height)
	{
		var raw = new MemoryStream();
		using (var zlib = new ZLibStream(raw, CompressionLevel.Optimal, true))
			for (int y = 0; y < height; y++)
			{
				zlib.WriteByte(0);
				for (int x = 0; x < width * 3; x++)
					zlib.WriteByte(pixels[y, x]);
			}

		var png = new MemoryStream();
		png.Write([0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10]);
		void Chunk(string type, byte[] data)
		{
			var typed = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			png.Write(BigEndian((uint)data.Length));
			png.Write(typed);
			png.Write(BigEndian(Crc32(typed)));
		}
		Chunk("IHDR", [.. BigEndian((uint)width), .. BigEndian((uint)height), 8, 2, 0, 0, 0]);
		Chunk("IDAT", raw.ToArray());
		Chunk("IEND", []);
		return png.ToArray();
	}

	private static byte[] BigEndian(uint value) => [(byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value];

	private static uint Crc32(byte[] data)
	{
		uint crc = 0xFFFFFFFF;
		foreach (var b in data)
		{
			crc ^= b;
			for (int k = 0; k < 8; k++)
				crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
		}
		return ~crc;
	}
}
