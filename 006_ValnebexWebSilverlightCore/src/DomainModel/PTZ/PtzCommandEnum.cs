namespace Valnebex.Web.Silverlight.Core.DomainModel.PTZ
{
    /// <summary>
    /// PTZ commands; PtzService sends the numeric value as ptz-action. Param1 and param2 carry
    /// the pan and tilt speeds, the preset number or the auto-pan speed.
    /// </summary>
    public enum PtzCommandEnum
    {
        PtzReserved = 0,
        PanLeft = 1,
        PanRight = 2,
        TiltUp = 3,
        TiltDown = 4,
        PanLeftTiltUp = 5,
        PanLeftTiltDown = 6,
        PanRightTiltUp = 7,
        PanRightTiltDown = 8,
        ZoomIn = 9,
        ZoomOut = 10,
        StopAll = 11,
        MoveToPreset = 12,
        SetPreset = 13,
        AutoPanSpeed = 14
    }
}
