/*
 * Maps a playback speed to the two numbers used to drive playback: a speed percent and a signed
 * step.
 */
namespace Valnebex.Web.Silverlight.Core.DomainModel.Playback
{
    public class PlaybackSpeedUtil
    {
        /// <summary>
        /// Only the quarter and half speeds lower the percent, to 25 or 50 in either direction;
        /// every other value, fast or unlisted, gives 100.
        /// </summary>
        public static uint PlaybackSpeedEnumToSpeedPercent(PlaybackSpeedEnum playbackSpeed)
        {
            switch (playbackSpeed)
            {
                case PlaybackSpeedEnum.Forward1_4:
                case PlaybackSpeedEnum.Backward1_4:
                    return 25;
                case PlaybackSpeedEnum.Forward1_2:
                case PlaybackSpeedEnum.Backward1_2:
                    return 50;
                default:
                    return 100;
            }
        }

        /// <summary>
        /// The sign gives the direction and the magnitude gives the step. Quarter, half and normal
        /// speeds all step by 1, and faster speeds by larger amounts.
        /// </summary>
        public static int PlaybackSpeedEnumToPlayStep(PlaybackSpeedEnum playbackSpeed)
        {
            switch (playbackSpeed)
            {
                case PlaybackSpeedEnum.Forward1_4:
                case PlaybackSpeedEnum.Forward1_2:
                case PlaybackSpeedEnum.Forward1:
                    return 1;
                case PlaybackSpeedEnum.Forward2:
                    return 2;
                case PlaybackSpeedEnum.Forward5:
                    // The enum name does not give the step: Forward5 yields 21, and Forward10
                    // yields 25.
                    return 21;
                case PlaybackSpeedEnum.Forward10:
                    return 25;
                case PlaybackSpeedEnum.Forward50:
                    return 50;
                case PlaybackSpeedEnum.Forward100:
                    return 100;

                case PlaybackSpeedEnum.Backward1_4:
                case PlaybackSpeedEnum.Backward1_2:
                case PlaybackSpeedEnum.Backward1:
                    return -1;
                case PlaybackSpeedEnum.Backward2:
                    return -2;
                case PlaybackSpeedEnum.Backward5:
                    return -21;
                case PlaybackSpeedEnum.Backward10:
                    return -25;
                case PlaybackSpeedEnum.Backward50:
                    return -50;
                case PlaybackSpeedEnum.Backward100:
                    return -100;
            }

            // Any value not listed above gives a step of 0.
            return 0;
        }
    }
}
