// Stand-in for Silverlight's System.Windows.Media, Media.Imaging, Shapes and MediaElement: brushes, transforms and
// the element-tree walk; images are kept and media sources played, not decoded (Silverlight's decoders are the host's).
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
	/// them through its SetSource and is told what was reported. Samples are not decoded.</summary>
	public abstract class MediaStreamSource
	{
		protected MediaStreamSource() { }

		protected abstract void OpenMediaAsync();
		protected abstract void SeekAsync(long seekToTime);
		protected abstract void GetSampleAsync(MediaStreamType mediaStreamType);
		protected abstract void SwitchMediaStreamAsync(MediaStreamDescription mediaStreamDescription);
		protected abstract void GetDiagnosticAsync(MediaStreamSourceDiagnosticKind diagnosticKind);
		protected abstract void CloseMedia();

		/// <summary>The media element playing this source.</summary>
		internal Controls.MediaElement m_Player;

		/// <summary>
		/// The pipeline here only opens the source and asks for samples; SeekAsync,
		/// GetDiagnosticAsync and CloseMedia are never called, whereas Silverlight calls SeekAsync
		/// before the first sample request.
		/// </summary>
		internal void Open() { OpenMediaAsync(); }
		internal void RequestSample(MediaStreamType type) { GetSampleAsync(type); }

		protected void ReportOpenMediaCompleted(IDictionary<MediaSourceAttributesKeys, string> mediaStreamAttributes,
			IEnumerable<MediaStreamDescription> availableMediaStreams)
		{
			Controls.MediaElement player = m_Player;
			if (player != null)
				player.OnOpened(this, availableMediaStreams);
		}

		/// <summary>
		/// Seek, progress and stream-switch reports are dropped here; in Silverlight the media
		/// pipeline acts on them.
		/// </summary>
		protected void ReportSeekCompleted(long timeSeekedTo) { }
		protected void ReportGetSampleProgress(double bufferingProgress) { }

		protected void ReportGetSampleCompleted(MediaStreamSample mediaStreamSample)
		{
			Controls.MediaElement player = m_Player;
			if (player != null)
				player.OnSample(this, mediaStreamSample);
		}

		protected void ReportSwitchMediaStreamCompleted(MediaStreamDescription mediaStreamDescription) { }
	}
}

namespace System.Windows.Controls
{
	using System.Linq;
	using System.Windows.Media;

	/// <summary>The plug-in's media player, headless: SetSource opens the source, then asks it for one sample after
	/// another on the dispatcher until it reports a sample without a stream (its end). Nothing is decoded or shown.</summary>
	public sealed class MediaElement : FrameworkElement
	{
		private MediaStreamSource m_Source;

		/// <summary>Host side: the last sample played.</summary>
		public MediaStreamSample LastSample { get; private set; }

		public void SetSource(MediaStreamSource mediaStreamSource)
		{
			// The previous source is only unhooked, not closed; Silverlight calls CloseMedia on a
			// source being replaced.
			if (m_Source != null)
				m_Source.m_Player = null;
			m_Source = mediaStreamSource;
			mediaStreamSource.m_Player = this;
			Dispatcher.BeginInvoke(mediaStreamSource.Open);
		}

		internal void OnOpened(MediaStreamSource source, IEnumerable<MediaStreamDescription> streams)
		{
			// Samples are requested for the first reported stream only, and an empty stream list
			// throws; Silverlight requests samples for each stream it plays.
			MediaStreamType type = streams.First().Type;
			Dispatcher.BeginInvoke(() => source.RequestSample(type));
		}

		internal void OnSample(MediaStreamSource source, MediaStreamSample sample)
		{
			if (sample.Stream == null)
				return;
			LastSample = sample;
			Dispatcher.BeginInvoke(() => source.RequestSample(sample.MediaStreamDescription.Type));
		}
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
