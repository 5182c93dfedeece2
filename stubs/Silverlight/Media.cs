// Stand-in for Silverlight's System.Windows.Media, Media.Imaging and Shapes: brushes, transforms and the
// element-tree walk; images and media sources are kept, not decoded (Silverlight's decoders are the host's).
using System.Collections.Generic;
using System.IO;

namespace System.Windows.Media
{
	public struct Color
	{
		public byte A { get; set; }
		public byte R { get; set; }
		public byte G { get; set; }
		public byte B { get; set; }

		public static Color FromArgb(byte a, byte r, byte g, byte b)
		{
			return new Color { A = a, R = r, G = g, B = b };
		}
	}

	public abstract class Brush : DependencyObject
	{
	}

	public sealed class SolidColorBrush : Brush
	{
		public SolidColorBrush() { }
		public SolidColorBrush(Color color) { Color = color; }
		public Color Color { get; set; }
	}

	public abstract class GeneralTransform : DependencyObject
	{
	}

	public abstract class Transform : GeneralTransform
	{
	}

	public sealed class TranslateTransform : Transform
	{
		public double X { get; set; }
		public double Y { get; set; }
	}

	public abstract class ImageSource : DependencyObject
	{
	}

	public static class VisualTreeHelper
	{
		public static DependencyObject GetParent(DependencyObject reference)
		{
			UIElement element = reference as UIElement;
			return element != null ? element.m_Parent : null;
		}

		public static int GetChildrenCount(DependencyObject reference)
		{
			UIElement element = reference as UIElement;
			return element != null ? element.m_Children.Count : 0;
		}

		public static DependencyObject GetChild(DependencyObject reference, int childIndex)
		{
			return ((UIElement)reference).m_Children[childIndex];
		}
	}

	public enum MediaStreamType { Audio, Video, Script }
	public enum MediaStreamSourceDiagnosticKind { BufferLevelInMilliseconds, BufferLevelInBytes }
	public enum MediaSourceAttributesKeys { CanSeek, Duration, DRMHeader }
	public enum MediaStreamAttributeKeys { CodecPrivateData, VideoFourCC, Height, Width }
	public enum MediaSampleAttributeKeys { KeyFrameFlag, DRMInitializationVector, BufferWidth, BufferHeight, FrameWidth, FrameHeight }

	public class MediaStreamDescription
	{
		public MediaStreamDescription(MediaStreamType type, IDictionary<MediaStreamAttributeKeys, string> mediaStreamAttributes)
		{
			Type = type;
			MediaAttributes = mediaStreamAttributes;
		}

		public MediaStreamType Type { get; }
		public IDictionary<MediaStreamAttributeKeys, string> MediaAttributes { get; }
	}

	public class MediaStreamSample
	{
		public MediaStreamSample(MediaStreamDescription mediaStreamDescription, Stream stream, long offset, long count, long timestamp,
			IDictionary<MediaSampleAttributeKeys, string> attributes)
		{
			MediaStreamDescription = mediaStreamDescription;
			Stream = stream;
			Offset = offset;
			Count = count;
			Timestamp = timestamp;
			Attributes = attributes;
		}

		public MediaStreamDescription MediaStreamDescription { get; }
		public Stream Stream { get; }
		public long Offset { get; }
		public long Count { get; }
		public long Timestamp { get; }
		public IDictionary<MediaSampleAttributeKeys, string> Attributes { get; }
	}

	/// <summary>The media pipeline calls the protected members; the host (a MediaElement in the plug-in) drives
	/// them here through the host-side methods and reads what was reported. Samples are not decoded.</summary>
	public abstract class MediaStreamSource
	{
		protected MediaStreamSource() { }

		protected abstract void OpenMediaAsync();
		protected abstract void SeekAsync(long seekToTime);
		protected abstract void GetSampleAsync(MediaStreamType mediaStreamType);
		protected abstract void SwitchMediaStreamAsync(MediaStreamDescription mediaStreamDescription);
		protected abstract void GetDiagnosticAsync(MediaStreamSourceDiagnosticKind diagnosticKind);
		protected abstract void CloseMedia();

		/// <summary>Host side: what the source reported last.</summary>
		public IDictionary<MediaSourceAttributesKeys, string> OpenedAttributes { get; private set; }
		public IEnumerable<MediaStreamDescription> OpenedStreams { get; private set; }
		public MediaStreamSample LastSample { get; private set; }
		public event EventHandler SampleReported;

		/// <summary>Host side: the pipeline's calls.</summary>
		public void Open() { OpenMediaAsync(); }
		public void RequestSample(MediaStreamType type) { GetSampleAsync(type); }
		public void Seek(long time) { SeekAsync(time); }
		public void Close() { CloseMedia(); }

		protected void ReportOpenMediaCompleted(IDictionary<MediaSourceAttributesKeys, string> mediaStreamAttributes,
			IEnumerable<MediaStreamDescription> availableMediaStreams)
		{
			OpenedAttributes = mediaStreamAttributes;
			OpenedStreams = availableMediaStreams;
		}

		protected void ReportSeekCompleted(long timeSeekedTo) { }
		protected void ReportGetSampleProgress(double bufferingProgress) { }

		protected void ReportGetSampleCompleted(MediaStreamSample mediaStreamSample)
		{
			LastSample = mediaStreamSample;
			if (SampleReported != null)
				SampleReported(this, EventArgs.Empty);
		}

		protected void ReportSwitchMediaStreamCompleted(MediaStreamDescription mediaStreamDescription) { }
	}
}

namespace System.Windows.Media.Imaging
{
	public enum BitmapCreateOptions { None = 0, DelayCreation = 2, IgnoreImageCache = 8 }

	public abstract class BitmapSource : ImageSource
	{
		/// <summary>The encoded image, kept as given (decoding is the plug-in's).</summary>
		public byte[] EncodedBytes { get; private set; }

		public void SetSource(Stream streamSource)
		{
			var copy = new MemoryStream();
			streamSource.CopyTo(copy);
			EncodedBytes = copy.ToArray();
		}
	}

	public sealed class BitmapImage : BitmapSource
	{
		public BitmapImage() { }
		public BitmapImage(Uri uriSource) { UriSource = uriSource; }
		public Uri UriSource { get; set; }
		public BitmapCreateOptions CreateOptions { get; set; }
	}
}

namespace System.Windows.Shapes
{
	using System.Windows.Media;

	public abstract class Shape : FrameworkElement
	{
		public Brush Fill { get; set; }
		public Brush Stroke { get; set; }
		public double StrokeThickness { get; set; }
	}

	public sealed class Rectangle : Shape
	{
	}
}
