// Stand-in for the maker's WizardUtilities.GradientFill: fills a rectangle with a two-colour gradient.
using System.Drawing;
using System.Drawing.Drawing2D;

namespace WizardUtilities
{
    public static class GradientFill
    {
        public enum FillDirection
        {
            Horizontal,
            Vertical
        }

        public static void Fill(Graphics graphics, Rectangle rect, Color colorStart, Color colorEnd, FillDirection direction)
        {
            // a gradient brush can't be made for an empty rectangle
            if (rect.Width <= 0 || rect.Height <= 0)
                return;

            LinearGradientMode mode = (direction == FillDirection.Vertical) ? LinearGradientMode.Vertical : LinearGradientMode.Horizontal;
            using (LinearGradientBrush brush = new LinearGradientBrush(rect, colorStart, colorEnd, mode))
            {
                graphics.FillRectangle(brush, rect);
            }
        }
    }
}
