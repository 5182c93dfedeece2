/*
 * Transparent overlay control that shows playback status icons, a timestamp and externally placed
 * bitmaps over other content. Its window region is rebuilt by CalcRegion from everything currently
 * shown, so only the opaque icon pixels, the positional images' shapes and the timestamp label are
 * drawn or take mouse input, and the rest of the control is cut away. Icons form two groups,
 * authentication and playback speed, and each public Add method first removes the rest of its
 * group, so at most one icon per group is shown. Every change to the shown items, the size or the
 * visibility rebuilds the region and invalidates, and OnPaint draws items at the same positions
 * the region used.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;

namespace ArchivePlayer
{
    public class CapIconsController : UserControl
    {
        /// <summary>
        /// Names of the icon resources; they are also the keys in m_ImageList and the values
        /// GetImageLocation switches on, so all three must match.
        /// </summary>
        private const string m_cAuthentication_Error = "Authentication_Error";
        private const string m_cAuthentication_NA = "Authentication_NA";
        private const string m_cAuthentication_OK = "Authentication_OK";
        private const string m_cFastForward = "FastForward";
        private const string m_cFastRewind = "FastRewind";
        private const string m_cForward = "Forward";
        private const string m_cPause = "Pause";
        private const string m_cRewind = "Rewind";

        // Required designer variable.
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Bitmaps for every icon name, built once from resources in InitImages.
        /// </summary>
        private ImageList m_ImageList;

        // Timestamp label and its attributes
        private Label m_lblTimeStamp;

        // the structure that will hold data about a displayed image
        private struct IconsControllerImage
        {
            public string sImageName;
            public Bitmap image;
        }
        // the list that will hold the displayed images and their file names.
        private List<IconsControllerImage> m_DisplayedImages;

        // structure/list for images drawn in positions calculated outside of this class
        private struct PositionalImage
        {
            public Bitmap image;
            public Rectangle rect;
            public bool bWithBorder;
        }
        /// <summary>
        /// Bitmaps placed at caller-supplied rectangles; unlike m_DisplayedImages they may repeat
        /// and are only removed all together by RemovePositionalImages.
        /// </summary>
        private List<PositionalImage> m_PositionalImages;

        public CapIconsController()
        {
            // Both lists are created before InitializeComponent because setting Size there raises
            // OnSizeChanged, which calls CalcRegion and walks them; the label does not exist yet
            // at that point, which is why CalcRegion checks it for null.
            m_DisplayedImages = new List<IconsControllerImage>();
            m_PositionalImages = new List<PositionalImage>();

            InitializeComponent();
            InitImages();
            CreateTimeStampLabel();

            // An empty region hides the whole control until something is added.
            this.Region = new Region(new Rectangle(0,0,0,0));
        }

        private void CreateTimeStampLabel()
        {
            // Sample date and time whose text is measured to fix the label size; the real text is
            // set later by AddPlaybackTimeStamp in the same two-line format.
            DateTime timeStamp = new DateTime(2005, 12, 1, 23, 23, 23);
            m_lblTimeStamp = new Label();
            // AutoSize is off so the label keeps the measured size whatever text is set later,
            // which keeps its bottom-right placement in CalcRegion stable.
            m_lblTimeStamp.AutoSize = false;
            m_lblTimeStamp.Visible = false;
            m_lblTimeStamp.TextAlign = ContentAlignment.MiddleCenter;
            m_lblTimeStamp.Font = new Font("MS Sans Serif", 8, FontStyle.Bold);
            string longString = string.Format("{0}{1}{2}", timeStamp.ToShortDateString(), Environment.NewLine, timeStamp.ToString("HH:mm:ss.fff"));
            // Measuring needs a Graphics from the label, which is disposed after use.
            Graphics g = m_lblTimeStamp.CreateGraphics();
            SizeF size = g.MeasureString(longString, m_lblTimeStamp.Font);
            m_lblTimeStamp.Size = size.ToSize();
            m_lblTimeStamp.Width += 2; // add some space to accommodate for numbers with descending parts
            m_lblTimeStamp.Height += 2; 
            m_lblTimeStamp.Paint += new PaintEventHandler(OnTimestampPaint);
            g.Dispose();
            this.Controls.Add(m_lblTimeStamp);
        }

        /// <summary>
        /// Paints over the label's own rendering with a black background and yellow text centred in
        /// the label; for example, text 60 wide in a label 80 wide starts at x = 10.
        /// </summary>
        private void OnTimestampPaint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.FillRectangle(Brushes.Black, m_lblTimeStamp.ClientRectangle);
            PointF ptTxt = new PointF();
            SizeF size = g.MeasureString(m_lblTimeStamp.Text, m_lblTimeStamp.Font);
            ptTxt.X = m_lblTimeStamp.Width / 2 - size.Width / 2;
            ptTxt.Y = m_lblTimeStamp.Height / 2 - size.Height / 2;
            g.DrawString(m_lblTimeStamp.Text, m_lblTimeStamp.Font, Brushes.Yellow, ptTxt);
        }

        /// <summary>
        /// Each name must exist as an Icon resource in the ArchivePlayer.CapIconsController
        /// resource set; each icon is converted to a bitmap, stored under its own name, and held by
        /// the image list at 32 by 32 pixels.
        /// </summary>
        private void InitImages()
        {
            // load icons from resources
            string[] icons = new string[] { m_cAuthentication_Error, m_cAuthentication_NA, m_cAuthentication_OK, m_cFastForward, m_cFastRewind, m_cForward, m_cPause, m_cRewind };
            m_ImageList = new ImageList();
            m_ImageList.ImageSize = new Size(32, 32);
            ResourceManager resourceManager = new ResourceManager("ArchivePlayer.CapIconsController", Assembly.GetExecutingAssembly());
            foreach (string iconFile in icons)
            {
                Icon iconObject = resourceManager.GetObject(iconFile) as Icon;
                m_ImageList.Images.Add(iconFile, iconObject.ToBitmap());
            }
            // The bitmaps are already held by the image list, so the resource set can be released.
            resourceManager.ReleaseAllResources();

        }

        /// <summary>
        /// Linear search by name; m_DisplayedImages holds at most one icon per group, so at most
        /// two entries.
        /// </summary>
        private bool IsImageDisplayed(string sImageName)
        {
            foreach (IconsControllerImage image in m_DisplayedImages)
            {
                if (image.sImageName == sImageName)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Builds the new region in a local and assigns it only at the end. Displayed icons
        /// contribute their opaque pixel masks at GetImageLocation. Positional images contribute
        /// their mask, or with a border their whole rectangle, because OnPaint fills that rectangle
        /// black. The visible timestamp label is first moved to the bottom-right corner and then
        /// added by its bounds.
        /// </summary>
        private void CalcRegion()
        {
            Region fullRegion = new Region(new Rectangle(0, 0, 0, 0));
            for (int i = 0; i < m_DisplayedImages.Count; i++)
            {
                IconsControllerImage image = m_DisplayedImages[i];
                Region imageRegion = BitmapToRegion(image.image);
                Point pt = GetImageLocation(image);
                imageRegion.Translate(pt.X, pt.Y);
                fullRegion.Union(imageRegion);
            }

            foreach (PositionalImage positionalImage in m_PositionalImages)
            {
                if (!positionalImage.bWithBorder)
                {
                    Region imageRegion = BitmapToRegion(positionalImage.image);
                    imageRegion.Translate(positionalImage.rect.X, positionalImage.rect.Y);
                    fullRegion.Union(imageRegion);
                }
                else
                {
                    Region rectRegion = new Region(positionalImage.rect);
                    fullRegion.Union(rectRegion);
                }
            }

            if (m_lblTimeStamp != null && m_lblTimeStamp.Visible)
            {
                m_lblTimeStamp.Left = this.Width - m_lblTimeStamp.Width;
                m_lblTimeStamp.Top = this.Height - m_lblTimeStamp.Height;
                Region timeStampRegion = new Region(m_lblTimeStamp.Bounds);
                fullRegion.Union(timeStampRegion);
            }

            this.Region = fullRegion;
            // Invalidate(true) also repaints child controls, so the timestamp label redraws inside
            // the new region.
            this.Invalidate(true);
        }

        /// <summary>
        /// Authentication icons sit at the bottom-left with a 1-pixel margin and playback icons at
        /// the top-left; with Height 161 and a 32-pixel icon, the authentication icon goes to (1,
        /// 128). Unknown names fall back to (0, 0).
        /// </summary>
        private Point GetImageLocation(IconsControllerImage displayedImage)
        {
            switch (displayedImage.sImageName)
            {
                case m_cAuthentication_Error:
                case m_cAuthentication_NA:
                case m_cAuthentication_OK:
                    {
                        return new Point(1, this.Height - displayedImage.image.Height - 1);
                    }
                case m_cPause:
                case m_cFastForward:
                case m_cFastRewind:
                case m_cForward:
                case m_cRewind:
                    {
                        return new Point(1, 1);
                    }
            }
            return new Point(0, 0);
        }

        /// <summary>
        /// Treats the colour of the top-left pixel as transparent and adds a 1-by-1 rectangle for
        /// every other pixel, so a 32-by-32 icon costs 1024 GetPixel calls and yields up to 1024
        /// rectangles per rebuild. Any opaque pixel that happens to share the corner colour is also
        /// left out of the mask.
        /// </summary>
        private Region BitmapToRegion(Bitmap bitmap)
        {
            Region transparencyMaskRegion;
            Color transparentColor = bitmap.GetPixel(0, 0);
            System.Drawing.Drawing2D.GraphicsPath regionPath = new System.Drawing.Drawing2D.GraphicsPath();
            regionPath.StartFigure();
            for (int x = 0; x < bitmap.Width; x++)
            {
                for (int y = 0; y < bitmap.Height; y++)
                {
                    Color pixelColor = bitmap.GetPixel(x, y);
                    if (pixelColor != transparentColor)
                        regionPath.AddRectangle(new Rectangle(x, y, 1, 1));
                }
            }
            regionPath.CloseFigure();
            transparencyMaskRegion = new Region(regionPath);
            regionPath.Dispose();
            return transparencyMaskRegion;
        }

        /// <summary>
        /// Returns false when this icon is already shown, leaving state untouched; otherwise the
        /// other authentication icons are removed first and AddNewImage's result is returned. The
        /// remaining Add methods follow the same pattern for their group.
        /// </summary>
        public bool AddAuthenticationErrorImage()
        {
            if (IsImageDisplayed(m_cAuthentication_Error))
                return false;
            RemoveAuthenticationImages();
            return AddNewImage(m_cAuthentication_Error);
        }
        public bool AddAuthenticationOkImage()
        {
            if (IsImageDisplayed(m_cAuthentication_OK))
                return false;
            RemoveAuthenticationImages();
            return AddNewImage(m_cAuthentication_OK);
        }
        public bool AddAuthenticationUnavailableImage()
        {
            if (IsImageDisplayed(m_cAuthentication_NA))
                return false;
            RemoveAuthenticationImages();
            return AddNewImage(m_cAuthentication_NA);
        }
        /// <summary>
        /// Names that are not shown are skipped without a region rebuild.
        /// </summary>
        public void RemoveAuthenticationImages()
        {
            RemoveDisplayedImage(m_cAuthentication_Error);
            RemoveDisplayedImage(m_cAuthentication_NA);
            RemoveDisplayedImage(m_cAuthentication_OK);
        }
        public bool AddPauseImage()
        {
            if (IsImageDisplayed(m_cPause))
                return false;
            RemovePlaybackSpeedImages();
            return AddNewImage(m_cPause);
        }
        public bool AddForwardImage()
        {
            if (IsImageDisplayed(m_cForward))
                return false;
            RemovePlaybackSpeedImages();
            return AddNewImage(m_cForward);
        }
        public bool AddBackwardImage()
        {
            if (IsImageDisplayed(m_cRewind))
                return false;
            RemovePlaybackSpeedImages();
            return AddNewImage(m_cRewind);
        }
        public bool AddFastForwardImage()
        {
            if (IsImageDisplayed(m_cFastForward))
                return false;
            RemovePlaybackSpeedImages();
            return AddNewImage(m_cFastForward);
        }
        public bool AddFastBackwardImage()
        {
            if (IsImageDisplayed(m_cFastRewind))
                return false;
            RemovePlaybackSpeedImages();
            return AddNewImage(m_cFastRewind);
        }
        /// <summary>
        /// Pause counts as a playback-speed icon, so showing it replaces any direction icon and the
        /// reverse.
        /// </summary>
        private void RemovePlaybackSpeedImages()
        {
            RemoveDisplayedImage(m_cFastForward);
            RemoveDisplayedImage(m_cFastRewind);
            RemoveDisplayedImage(m_cForward);
            RemoveDisplayedImage(m_cPause);
            RemoveDisplayedImage(m_cRewind);
        }

        /// <summary>
        /// The region is rebuilt only when the label first becomes visible; later calls just change
        /// the text, which the label repaints inside the existing region because its size is fixed.
        /// </summary>
        public void AddPlaybackTimeStamp(DateTime timeStamp)
        {
            m_lblTimeStamp.Text = string.Format("{0}{1}{2}", timeStamp.ToShortDateString(), Environment.NewLine, timeStamp.ToString("HH:mm:ss.fff"));
            if (!m_lblTimeStamp.Visible)
            {
                m_lblTimeStamp.Visible = true;
                CalcRegion();
            }
        }

        /// <summary>
        /// The bitmap is drawn at rc's top-left corner. With bDrawBorder the whole rc becomes
        /// opaque and is filled black behind the image; otherwise only the bitmap's non-transparent
        /// pixels count. Each call rebuilds the region at once.
        /// </summary>
        public bool AddPositionalImage(Bitmap bmp, Rectangle rc, bool bDrawBorder, bool bUpdateRegion)
        {
            PositionalImage positionImage;
            positionImage.image = bmp;
            positionImage.rect = rc;
            positionImage.bWithBorder = bDrawBorder;
            m_PositionalImages.Add(positionImage);
            CalcRegion();
            return true;
        }
        public bool RemovePositionalImages()
        {
            m_PositionalImages.Clear();
            CalcRegion();
            return true;
        }

        public void UpdateRegion()
        {
            CalcRegion();
        }

        /// <summary>
        /// The loop stops right after Remove because the list changed during enumeration and the
        /// next step would throw. Remove matches the struct by field values, so it removes the
        /// first entry with the same name and bitmap, which is the one found.
        /// </summary>
        private void RemoveDisplayedImage(string sImageName)
        {
            foreach (IconsControllerImage image in m_DisplayedImages)
            {
                if (image.sImageName == sImageName)
                {
                    m_DisplayedImages.Remove(image);
                    CalcRegion();
                    break;
                }
            }
        }

        /// <summary>
        /// Returns false for a name the image list does not hold; otherwise the bitmap is taken
        /// from the list and appended.
        /// </summary>
        private bool AddNewImage(string sImageName)
        {
            if (!m_ImageList.Images.ContainsKey(sImageName))
                return false;

            IconsControllerImage image = new IconsControllerImage();
            image.image = m_ImageList.Images[sImageName] as Bitmap;
            image.sImageName = sImageName;
            m_DisplayedImages.Add(image);
            CalcRegion();
            return true;
        }
        /// <summary>
        /// Icon positions and the label's corner depend on the control's size, so the region is
        /// rebuilt on resize.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            CalcRegion();
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            CalcRegion();
        }

        /// <summary>
        /// Draws items at the same positions CalcRegion used, so painted pixels line up with the
        /// region; bordered positional images get their black background first. The timestamp label
        /// paints itself as a child control.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
 	        base.OnPaint(e);

            foreach (IconsControllerImage displayedImage in m_DisplayedImages)
            {
                Point pt = GetImageLocation(displayedImage);
                e.Graphics.DrawImage(displayedImage.image, pt);
            }

            foreach (PositionalImage positionImage in m_PositionalImages)
            {
                if (positionImage.bWithBorder)
                    e.Graphics.FillRectangle(Brushes.Black, positionImage.rect);
                e.Graphics.DrawImage(positionImage.image, positionImage.rect.Location);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // CapIconsController
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "CapIconsController";
            this.Size = new System.Drawing.Size(175, 161);
            this.ResumeLayout(false);

        }

        #endregion

    }
}
