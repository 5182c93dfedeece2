using System;
using System.Windows.Controls;
using System.Reflection;

namespace ArchivePlayer
{
    /**************************************************************************************
     * 
     * Class CapPlaybackSlider
     * Derived from a slider to get certain behaviors
     **************************************************************************************/
    public class CapPlaybackSlider : Slider
    {
        /**************************************************************************************
         * Constructor
         * 
         * [IN]  none         
         * [OUT] none
         *
         * [Returns] none
         **************************************************************************************/
        public CapPlaybackSlider()
        {
            // Slider values are tick offsets from m_StartTime; until SetPlaybackTimes runs there
            // is no start time and no events are sent.
            m_StartTime = null;
            m_EndTime = null;
            m_AutoToolTip = null;
            // Clicking the track jumps the thumb to the click point, which raises OnValueChanged
            // and seeks there.
            IsMoveToPointEnabled = true;
        }

        // archive start and end times
        private Nullable<DateTime> m_StartTime;
        private Nullable<DateTime> m_EndTime;

        // used to retrieve the autotooltip control to update the tooltip during a drag operation
        private ToolTip m_AutoToolTip;

        // used to determine when slider is being dragged
        bool m_bDragging;
        /// <summary>
        /// Set only while SetCurrentTime writes Value so that a playback-driven move is not echoed
        /// back as a seek request.
        /// </summary>
        bool m_bChanging;

        //-----------------------------------------------------------------------
        // Local accessors
        //-----------------------------------------------------------------------

        private ToolTip AutoToolTip
        {
            get
            {
                if ( m_AutoToolTip == null )
                {
                    // Reads Slider's private tooltip field by reflection so the drag tooltip can
                    // show a date instead of the raw tick count; GetField returns null if the
                    // field does not exist, and GetValue then throws.
                    FieldInfo pMemberInfo = typeof(Slider).GetField("_autoToolTip", BindingFlags.NonPublic | BindingFlags.Instance);
                    m_AutoToolTip = pMemberInfo.GetValue(this) as ToolTip;
                }

                return m_AutoToolTip;
            }
        }


        /**************************************************************************************
         * SetPlaybackTimes
         * sets the beginning and ending time of the archive to slider min/max
         * 
         * [IN]  startTime  : archive trial start time
         *       endTime    : archive trial end time
         * [OUT] none
         *
         * [Returns] none
         **************************************************************************************/
        public void SetPlaybackTimes(System.DateTime startTime, System.DateTime endTime)
        {
            m_StartTime = startTime;
            m_EndTime = endTime;
            Minimum = 0;
            // Ticks are 100 ns, so a one-hour archive gives Maximum 36,000,000,000; the double
            // holds this exactly.
            double diff = m_EndTime.Value.Ticks - m_StartTime.Value.Ticks;
            Maximum = diff;
        }
        

        // = delegate
        public delegate void PlaybackSliderValueChangedEventHandler( System.DateTime selectedTime );

        // = instance
        public event PlaybackSliderValueChangedEventHandler PlaybackSliderValueChanged = null;


        /**************************************************************************************
         * OnValueChanged
         * handles value changed events
         * 
         * [IN]  oldValue  : old slider value
         *       newValue  : slider value after change         
         * [OUT] none
         *
         * [Returns] none
         **************************************************************************************/
        protected override void OnValueChanged(double oldValue, double newValue)
        {
            // The time is read before base.OnValueChanged, but Value already holds newValue, so it
            // is the new position.
            Nullable<DateTime> time = GetActualTime();
            
            base.OnValueChanged(oldValue, newValue);            

            // defer to client my managing tooltip during drags
            if (!m_bDragging && 
                 !m_bChanging &&
                 time.HasValue && 
                 PlaybackSliderValueChanged != null)
                PlaybackSliderValueChanged(time.Value);            
        }


        /**************************************************************************************
         * Thumb drag begin
         *
         * [IN]  e  : args used to determine where to start the drag
         * [OUT] none
         *
         * [Returns] none
         **************************************************************************************/
        protected override void OnThumbDragStarted(System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            base.OnThumbDragStarted(e);
            // Set after base so the base handling completes before value changes are treated as
            // drag moves.
            m_bDragging = true;
            // Replaces the tick count shown by the auto tooltip with the matching date and time.
            SetAutoToolTip();
        }


        /**************************************************************************************
         * Mouse move
         * 
         * [IN]  e  : args used to determine when to update during mouse move
         * [OUT] none
         *
         * [Returns] none
         **************************************************************************************/
        protected override void OnThumbDragDelta(System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            base.OnThumbDragDelta(e);
            // Runs after base so the tooltip shows the value the drag just set.
            SetAutoToolTip();            
        }


        /**************************************************************************************
         * Mouse up
         * 
         * [IN]  e  : args used to determine when to update during mouse up
         * [OUT] none
         *
         * [Returns] none
         **************************************************************************************/
        protected override void OnThumbDragCompleted(System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            base.OnThumbDragCompleted(e);
            m_bDragging = false;

            // A drag sends a single seek when released, as value changes during the drag were
            // suppressed.
            Nullable<DateTime> time = GetActualTime();
            if (time.HasValue && PlaybackSliderValueChanged != null)
                PlaybackSliderValueChanged(time.Value);
        }


        /**************************************************************************************
         * SetAutoToolTip
         * 
         * [IN]  none         
         * [OUT] none
         *
         * [Returns] none
         **************************************************************************************/
        private void SetAutoToolTip()
        {
            Nullable<DateTime> time = GetActualTime();

            if (time.HasValue)
                AutoToolTip.Content = time.Value.ToString();
        }


        /**************************************************************************************
         * GetActualTime
         * 
         * [IN]  none         
         * [OUT] none
         *
         * [Returns] actual time based upon current offset value
         **************************************************************************************/
        private Nullable<DateTime> GetActualTime()
        {
            if ( m_StartTime.HasValue )
            {
                // Value is truncated to whole ticks.
                DateTime time = m_StartTime.Value.AddTicks((long)Value);
                return time;
            }

            return null;
        }


        /**************************************************************************************
         * SetCurrentTime
         * 
         * [IN]  new time  : sets the new current time (due to playback triggered sliding)         
         * [OUT] none
         *
         * [Returns] none
         **************************************************************************************/
        public void SetCurrentTime(System.DateTime playbackTime)
        {
            // Playback updates are ignored while the user drags so the thumb is not pulled away
            // from the pointer.
            if ( m_StartTime.HasValue && !m_bDragging)
            {
                m_bChanging = true;

                // set the value so the slider positions accordingly
                double diff = playbackTime.Ticks - m_StartTime.Value.Ticks;
                // Value is coerced into Minimum to Maximum, so a time outside the archive range
                // pins the thumb to an end.
                Value = diff;
                m_bChanging = false;
            }
        }
    }
}
