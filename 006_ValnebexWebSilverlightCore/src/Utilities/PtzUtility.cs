using System.Windows;
using Valnebex.Web.Silverlight.Core.DomainModel.PTZ;
using Valnebex.Web.Silverlight.Core.Utilities.HTTP;

namespace Valnebex.Web.Silverlight.Core.Utilities
{
    /// <summary>
    /// Maps a click inside a video window to a PTZ command: the centred rectangle zooms, the area
    /// around it pans and tilts.
    /// </summary>
    public class PtzUtility
    {
        /// <summary>
        /// Generate a PtzCommandEnum for the point passed from the mouse coordinates.
        /// </summary>
        /// <param name="ptMouseLocation">Mouse location</param>
        /// <param name="dWidth">Width of the current window.</param>
        /// <param name="dHeight">Height of the current window.</param>
        /// <param name="dZoomBarWidth">Width of the zoom area.</param>
        /// <param name="dZoomBarHeight">Height of the zoom area.</param>
        /// <param name="command">The command for the PTZ camera</param>
        /// <param name="nParam1">Param 1 for the command</param>
        /// <param name="nParam2">Param 2 for the command</param>
        /// <returns>True if we have a positive command to send to the device.</returns>
        public static bool GeneratePtzCommand(Point ptMouseLocation,
                                                    double dWidth, double dHeight,
                                                    double dZoomBarWidth, double dZoomBarHeight,
                                                    out PtzCommandEnum command,
                                                    out ulong nParam1, out ulong nParam2)
        {
            // Speeds are the distance from the zoom rectangle as a percentage of the margin on
            // that side, truncated to whole numbers.
            double dPanParam = 0, dTiltParam = 0;

            bool bTiltUp = false;
            bool bTiltDown = false;
            bool bPanLeft = false;
            bool bPanRight = false;

            double dCalulatedPercentage = 0;
            double dCalculatedPoint = 0;

            // PtzReserved stays as the command only when no pan, tilt or zoom region applies to
            // the point.
            command = PtzCommandEnum.PtzReserved;
            nParam1 = 0;
            nParam2 = 0;

            // The zoom rectangle is centred in the window, e.g. a 400x300 window with a 100x60 bar
            // gives Left 150, Top 120, Right 250, Bottom 180.
            Rect zoomRect = new Rect((dWidth / 2) - (dZoomBarWidth / 2),
                                     (dHeight / 2) - (dZoomBarHeight / 2),
                                     dZoomBarWidth,
                                     dZoomBarHeight);
            //Check if it's a zoom operation.
            if (zoomRect.Contains(ptMouseLocation))
            {
                // The left half of the zoom rectangle zooms in and the right half zooms out; no
                // speed parameters are set for zoom.
                if (ptMouseLocation.X < zoomRect.Left + (zoomRect.Width / 2))
                    command = PtzCommandEnum.ZoomIn;
                else
                    command = PtzCommandEnum.ZoomOut;
                return true;
            }
            //Otherwise we calculate if it's a pan, tilt, pan-and-tilt operation.
            else
            {
                Rect windowRect = new Rect(0, 0, dWidth, dHeight);
                
                //Check if it's tilt and what direction.
                if (ptMouseLocation.Y < zoomRect.Top)
                    bTiltUp = true;
                if (ptMouseLocation.Y > zoomRect.Bottom)
                    bTiltDown = true;
                
                //Check if it's pan and what direction.
                if (ptMouseLocation.X < zoomRect.Left)
                    bPanLeft = true;
                if (ptMouseLocation.X > zoomRect.Right)
                    bPanRight = true;

                //Calculate the valuse are really outside the square.
                //If the Pan are outside the square calculate it.
                if (bPanLeft)
                {
                    // Example: Left 150 and X 75 give 75/150*100 = 50 percent pan speed.
                    dCalculatedPoint = zoomRect.Left - ptMouseLocation.X;
                    dCalulatedPercentage = (((double)(dCalculatedPoint / (zoomRect.Left - 0)) * 100));
                    dPanParam = (System.UInt64)dCalulatedPercentage;
                }
                if (bPanRight)
                {
                    dCalculatedPoint = ptMouseLocation.X - zoomRect.Right;
                    // Example: Right 250, width 400, X 325 give 75/150*100 = 50 percent.
                    dCalulatedPercentage = (((double)(dCalculatedPoint / (dWidth - zoomRect.Right)) * 100));
                    dPanParam = (System.UInt64)dCalulatedPercentage;
                }
                //If the Tilt are outside the square calculate it.
                if (bTiltUp)
                {
                    dCalculatedPoint = zoomRect.Top - ptMouseLocation.Y;
                    // A point at Y 0 gives 100 percent; speed grows toward the window edge.
                    dCalulatedPercentage = (((double)(dCalculatedPoint / (zoomRect.Top - 0)) * 100));
                    dTiltParam = (System.UInt64)dCalulatedPercentage;
                }
                if (bTiltDown)
                {
                    dCalculatedPoint = ptMouseLocation.Y - zoomRect.Bottom;
                    dCalulatedPercentage = (((double)(dCalculatedPoint / (dHeight - zoomRect.Bottom)) * 100));
                    dTiltParam = (System.UInt64)dCalulatedPercentage;
                }

                //Now generate the command.
                if (bPanLeft)
                {
                    // Pan takes precedence; for diagonal commands nParam1 is the pan speed and
                    // nParam2 the tilt speed.
                    if (bTiltUp || bTiltDown)
                    {
                        if (bTiltUp)
                            command = PtzCommandEnum.PanLeftTiltUp;
                        else
                            command = PtzCommandEnum.PanLeftTiltDown;
                        nParam1 = (ulong)dPanParam;
                        nParam2 = (ulong)dTiltParam;
                    }
                    else
                    {
                        command = PtzCommandEnum.PanLeft;
                        nParam1 = (ulong)dPanParam;
                    }
                }
                else if (bPanRight)
                {
                    if (bTiltUp || bTiltDown)
                    {
                        if (bTiltUp)
                            command = PtzCommandEnum.PanRightTiltUp;
                        else
                            command = PtzCommandEnum.PanRightTiltDown;
                        nParam1 = (ulong)dPanParam;
                        nParam2 = (ulong)dTiltParam;
                    }
                    else
                    {
                        command = PtzCommandEnum.PanRight;
                        nParam1 = (ulong)dPanParam;
                    }
                }
                else
                {
                    // For tilt-only commands the tilt speed goes in nParam1, not nParam2.
                    if (bTiltUp)
                    {
                        command = PtzCommandEnum.TiltUp;
                        nParam1 = (ulong)dTiltParam;
                    }
                    else if (bTiltDown)
                    {
                        command = PtzCommandEnum.TiltDown;
                        nParam1 = (ulong)dTiltParam;
                    }
                }
            }
            // Returns true in every case, including when no command was set, so callers should
            // check for PtzReserved.
            return true;
        }
    }
}
