/*
 * Draws a fixed title string in italic semibold 48-point type as a filled WhiteSmoke outline. The
 * text is turned into a geometry on the first render, and that geometry is reused on every later
 * render.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Globalization;

namespace ArchivePlayer
{
    internal class CapProductInfo : UserControl
    {
        /// <summary>
        /// Stays null until the first OnRender call. After that it is not rebuilt, so later changes
        /// to the control's size or font properties do not alter the drawn text.
        /// </summary>
        private Geometry m_TextGeometry;

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);

            if (m_TextGeometry == null)
                CreateTextGeometry();

            dc.DrawGeometry(Brushes.WhiteSmoke,  null,  m_TextGeometry);
            return;
        }


        private void CreateTextGeometry()
        {
            Typeface tfce;
            FontWeight weight = FontWeights.SemiBold;
            FontStyle style = FontStyles.Italic;
            tfce = new Typeface(new FontFamily("Monotype Corsiva"), style, weight, FontStretches.Normal);
            FormattedText ftxt = new FormattedText("Sentinel Archive Player",
                                                   CultureInfo.GetCultureInfo("en-us"),
                                                   FlowDirection.LeftToRight,
                                                   tfce,
                                                   48.0,
                                                   Brushes.Black);
            // The origin (0,0) puts the text's top-left corner at the control's top-left, with no
            // scaling to fit the control.
            m_TextGeometry = ftxt.BuildGeometry(new Point(0,0));
        }
    }
}
