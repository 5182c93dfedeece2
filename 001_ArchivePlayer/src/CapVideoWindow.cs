using System.Drawing;
using System.Security.Permissions;
using System.Windows.Forms;

namespace ArchivePlayer
{
	/// <summary>A video window used for playback.</summary>
	public class CapVideoWindow : Control
	{
		private int m_nRectangle;
		private Label m_lblCaption;
		/// <summary>
		/// Created in the constructor and never null afterwards, so the Draw methods call it
		/// without checks.
		/// </summary>
		private CapIconsController m_IconsController;

		/// <summary>Delegate for invalidation events.</summary>
		public delegate void InvalidatedEventHandler(object sender);

		/// <summary>The ID of this playback window.</summary>
		public int Rectangle
		{
			get { return m_nRectangle; }
			set { m_nRectangle = value; }
		}

		/// <summary>Raised when the window is painted.</summary>
		public new event InvalidatedEventHandler Invalidated;

		/// <summary>Constructor.</summary>
		public CapVideoWindow()
		{
			BackColor = Color.Black;
			m_IconsController = new CapIconsController();
			// Set before any caption exists, so the icons first cover the whole window.
			SetIconsControllerBounds();
			Controls.Add(m_IconsController);
		}

		/// <summary>Sets the caption to be displayed for this window.</summary>
		/// <param name="sCaption">Caption string to display.</param>
		public void SetCaption(string sCaption)
		{
			// The label is created once and its Paint handler attached once; later calls only
			// update text and layout, so handlers never pile up.
			if (m_lblCaption == null)
			{
				m_lblCaption = new Label();
				m_lblCaption.Paint += new PaintEventHandler(OnCaptionPaint);
			}

			m_lblCaption.AutoSize = false;
			m_lblCaption.TextAlign = ContentAlignment.TopCenter;
			m_lblCaption.Text = sCaption;
			// A new Font is made on every call.
			m_lblCaption.Font = new Font("MS Sans Serif", 8.0f, FontStyle.Bold);
			SetCaptionBounds();
			// The icon area depends on the caption height, so it must be laid out after the
			// caption bounds are set.
			SetIconsControllerBounds();
			// Adding a control that is already in the collection does not add it twice, so
			// repeated calls keep a single label.
			Controls.Add(m_lblCaption);
		}

		private void OnCaptionPaint(object sender, PaintEventArgs e)
		{
			Graphics graphics = e.Graphics;
			SizeF textSize;
			PointF drawingPoint = new PointF();

			// Painting the whole label black first clears the previous caption text before the new
			// text is drawn.
			graphics.FillRectangle(Brushes.Black, m_lblCaption.ClientRectangle);

			textSize = graphics.MeasureString(m_lblCaption.Text, m_lblCaption.Font);
			// Centres the text horizontally; for example a 200 pixel wide label and 60 pixel wide
			// text gives X = 100 - 30 = 70.
			drawingPoint.X = m_lblCaption.Width / 2 - textSize.Width / 2;
			drawingPoint.Y = 1;
			graphics.DrawString(m_lblCaption.Text, m_lblCaption.Font, Brushes.Yellow, drawingPoint);
		}

		/// <summary>Respond to a size change.</summary>
		/// <param name="e">The event data.</param>
		protected override void OnSizeChanged(System.EventArgs e)
		{
			base.OnSizeChanged(e);
			
			// Caption before icons, because the icon bounds read the caption's Bottom and Height.
			SetCaptionBounds();
			SetIconsControllerBounds();
		}

		private void SetCaptionBounds()
		{
			if (m_lblCaption != null)
			{
				// A Graphics object for the label is needed to measure the text; it is disposed
				// below once the height is known.
				Graphics g = m_lblCaption.CreateGraphics();
				m_lblCaption.Left = 0;
				m_lblCaption.Top = 0;
				m_lblCaption.Width = Width;
				// One pixel is added to the measured height, and the sum is truncated to an int;
				// for example 13.6 + 1 gives 14.
				m_lblCaption.Height = (int)(g.MeasureString(m_lblCaption.Text, m_lblCaption.Font).Height + 1);
				g.Dispose();
			}
		}

		private void SetIconsControllerBounds()
		{
			// With no caption the icons take the full client area; otherwise they start just below
			// the caption and take the remaining height.
			if (m_lblCaption == null)
				m_IconsController.Bounds = new Rectangle(0, 0, Width, Height);
			else
				m_IconsController.Bounds = new Rectangle(0, m_lblCaption.Bottom, Width, Height - m_lblCaption.Height);
		}

		/// <summary>Raise the invalidated event.</summary>
		/// <param name="e">The paint event data.</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			// Raised after the base painting, on every paint, and only if there are subscribers.
			if (Invalidated != null)
				Invalidated(this);
		}

		/// <summary>Draws authentication not available.</summary>
		public void DrawAuthenticationUnavailable()
		{
			m_IconsController.AddAuthenticationUnavailableImage();
		}

		/// <summary>Draw authentication check mark</summary>
		/// <param name="bAuthenticated">true if can access playback, false otherwise.</param>
		public void DrawAuthentication( bool bAuthenticated )
		{
			if ( bAuthenticated )
				m_IconsController.AddAuthenticationOkImage();
			else
				m_IconsController.AddAuthenticationErrorImage();
		}
		
		/// <summary>Erases any authentication annotations.</summary>
		public void EarseAuthentication()
		{
			m_IconsController.RemoveAuthenticationImages();
		}

		/// <summary>Draw a representation of the video speed.</summary>
		/// <param name="nStep">step.</param>
		/// <param name="nSpeed">speed.</param>
		public void DrawPlaybackSpeed( int nStep, uint nSpeed) 
		{
			// Fast icons are used when the step size is above 1 or the speed is above 100 percent,
			// so step 1 at speed 100 shows a plain forward icon and step 0 shows pause whatever
			// the speed.
			if ( nStep > 0 ) 
			{
				if ( nStep > 1 || nSpeed > 100) 
				{
					m_IconsController.AddFastForwardImage();
				}
				else
				{
					m_IconsController.AddForwardImage();
				}
			}
			else if ( nStep < 0 ) 
			{
				if ( nStep < -1 || nSpeed > 100) 
				{
					m_IconsController.AddFastBackwardImage();
				}
				else
				{
					m_IconsController.AddBackwardImage();
				}
			}
			else 
			{
				m_IconsController.AddPauseImage();
			}
		}

		/// <summary>Draw time stamp.</summary>
		/// <param name="timeStamp">time stamp.</param>
		public void DrawTimeStamp(System.DateTime timeStamp)
		{
			m_IconsController.AddPlaybackTimeStamp(timeStamp);
		}

		/// <summary>Adds an image whose position will be based on timestamps.</summary>
		/// <param name="bmp">The image.</param>
		/// <param name="rc">The image bounds.</param>
		/// <param name="bDrawBorder">If true, draws a border around the image.</param>
		/// <param name="bUpdateRegion">If false, this image won't be drawn until UpdateRegion is called. </param>
		public void AddPositionalImage(Bitmap bmp, Rectangle rc, bool bDrawBorder, bool bUpdateRegion)
		{
			m_IconsController.AddPositionalImage(bmp, rc, bDrawBorder, bUpdateRegion);
		}
		
		/// <summary>Removes all positional images.</summary>
		public void RemovePositionalImages()
		{
			m_IconsController.RemovePositionalImages();
		}
		
		/// <summary> Calls UpdateRegion in the IconsController if it exists.
		/// Only call this after all images have been added. </summary>
		public void UpdateImagesRegion()
		{
			// Positional images added with bUpdateRegion false are not shown until this is called.
			m_IconsController.UpdateRegion();
		}
	}
}
