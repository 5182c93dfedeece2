// Stand-in for the maker's ApiWinFormsBase bookmark text manager: turns a bookmark's texts into bitmaps placed
// in a display rectangle. Bookmark XML, as the recorder stand-in gives it:
//   <Bookmark Time="2026-01-05T10:00:03"><Text X="5" Y="80">Door opened</Text></Bookmark>
// where X and Y are the text's position in percent of the rectangle's width and height.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml.Linq;

namespace ApiWinFormsBase
{
	public class CqwBookmarkTextManager
	{
		/// <summary>The largest layout of the players (4 x 4 rectangles).</summary>
		private const int MaxRectangles = 16;

		public delegate void RequestClearRectTextEventHandlder(int iRect, IntPtr pContext);

		/// <summary>Raised when a rectangle's text is obsolete: its bookmark has no text left to show.</summary>
		public event RequestClearRectTextEventHandlder OnRequestClearRectText;

		public class BookmarkTextImage
		{
			public Rectangle pImageRect;
			public Bitmap pTextImage;
		}

		public class BookmarkTextImageContainer
		{
			public string sBookmarkXml;
			public BookmarkTextImage[] aBookmarkTextImages;
		}

		private readonly BookmarkTextImageContainer[] m_aContainers = new BookmarkTextImageContainer[MaxRectangles];

		/// <summary>The last bookmark laid out for each rectangle, null where there is none.</summary>
		public BookmarkTextImageContainer[] RectangleContainers
		{
			get { return m_aContainers; }
		}

		/// <summary>
		/// Draws each text of the bookmark into a bitmap placed inside renderRect, with the font of the
		/// settings. Returns false, and clears the rectangle, when the bookmark holds no text.
		/// </summary>
		public bool GetTextImagesForBookmark(string sBookmarkXml, string sSettingsXml, int iRect, Rectangle renderRect)
		{
			List<BookmarkTextImage> images = new List<BookmarkTextImage>();
			if (!string.IsNullOrEmpty(sBookmarkXml))
			{
				string sFontName = CqwBookmarkUtil.GetSetting(sSettingsXml, "FontName") ?? "Arial";
				string sFontSize = CqwBookmarkUtil.GetSetting(sSettingsXml, "FontSize") ?? "10";
				using (Font font = new Font(sFontName, float.Parse(sFontSize, CultureInfo.InvariantCulture)))
				{
					foreach (XElement text in XElement.Parse(sBookmarkXml).Elements("Text"))
						images.Add(DrawText(text, font, renderRect));
				}
			}

			if (images.Count == 0)
			{
				m_aContainers[iRect] = null;
				if (OnRequestClearRectText != null)
					OnRequestClearRectText(iRect, IntPtr.Zero);
				return false;
			}

			BookmarkTextImageContainer container = new BookmarkTextImageContainer();
			container.sBookmarkXml = sBookmarkXml;
			container.aBookmarkTextImages = images.ToArray();
			m_aContainers[iRect] = container;
			return true;
		}

		private static BookmarkTextImage DrawText(XElement text, Font font, Rectangle renderRect)
		{
			Size size;
			using (Bitmap measure = new Bitmap(1, 1))
			using (Graphics g = Graphics.FromImage(measure))
				size = Size.Ceiling(g.MeasureString(text.Value, font));
			size.Width += 4;
			size.Height += 2;

			Bitmap image = new Bitmap(size.Width, size.Height);
			using (Graphics g = Graphics.FromImage(image))
			{
				g.Clear(Color.Black);
				g.DrawString(text.Value, font, Brushes.White, 2, 1);
			}

			// The position is kept inside the rectangle, so a text near the right or bottom edge stays whole.
			int x = renderRect.Left + (int)(renderRect.Width * GetPercent(text, "X") / 100);
			int y = renderRect.Top + (int)(renderRect.Height * GetPercent(text, "Y") / 100);
			x = Math.Max(renderRect.Left, Math.Min(x, renderRect.Right - size.Width));
			y = Math.Max(renderRect.Top, Math.Min(y, renderRect.Bottom - size.Height));

			BookmarkTextImage textImage = new BookmarkTextImage();
			textImage.pImageRect = new Rectangle(new Point(x, y), size);
			textImage.pTextImage = image;
			return textImage;
		}

		private static double GetPercent(XElement text, string sName)
		{
			XAttribute attribute = text.Attribute(sName);
			return attribute == null ? 0 : double.Parse(attribute.Value, CultureInfo.InvariantCulture);
		}
	}
}
