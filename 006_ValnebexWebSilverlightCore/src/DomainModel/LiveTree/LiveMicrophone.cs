/*
 * An audio device in the live tree that carries CanDragDropDevice(true) and
 * DataTemplate("LiveAudioTemplate"). It adds audio format and sample rate attributes, and each
 * setter raises a notice on every set.
 */
using System.Xml.Serialization;
using Valnebex.Web.Silverlight.Core.Behaviors;
using Valnebex.Web.Silverlight.Core.Presentation;

namespace Valnebex.Web.Silverlight.Core.DomainModel.LiveTree
{
    [CanDragDropDevice(true)]
    [DataTemplate("LiveAudioTemplate")]

    public class LiveMicrophone : LiveDevice
    {
        #region Public properties

        [XmlAttribute]
        public AudioFormat AudioFormat
        {
            get
            {
                return _audioFormat;
            }

            set
            {
                _audioFormat = value;
                OnPropertyChanged("AudioFormat");
            }
        }

        [XmlAttribute]
        public SampleRate SampleRate
        {
            get
            {
                return _sampleRate;
            }

            set
            {
                _sampleRate = value;
                OnPropertyChanged("SampleRate");
            }
        }
 
        #endregion

        #region Private properties

        /// <summary>
        /// A microphone keeps PCM and Rate8000 when the XML omits either attribute.
        /// </summary>
        private AudioFormat _audioFormat = AudioFormat.PCM;
        private SampleRate _sampleRate = SampleRate.Rate8000;

        #endregion
    }
}
