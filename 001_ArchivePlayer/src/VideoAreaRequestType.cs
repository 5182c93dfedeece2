using ValnebexDotNet;

namespace ArchivePlayer
{
    /// <summary>Defines the different types of playback requests.</summary>
    public enum VideoAreaRequestType
    {
        /// <summary>
        /// Each request class passes one of these values to its base constructor; the order sets
        /// the numeric values, so insert new members only at the end if values are stored or
        /// compared as numbers.
        /// </summary>
        ActivatePlaybacks,
        DeactivatePlaybacks,
        RemoveActivePlaybacks,
        MovePlaybacks,
        MovePlaybacksToTime,
        StartPlay,
        StopPlay,
        GetPlaybackLimits,
        ///<summary>Display the Bookmarks in the player area.</summary>
        ActivateBookmarksRecordSet,
        ///<summary>Hide the Bookmarks in the player area.</summary>
        DeactivateBookmarksRecordSet,
    }
}
