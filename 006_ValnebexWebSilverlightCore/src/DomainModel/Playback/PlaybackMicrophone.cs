/*
 * Playback device that carries an audio format and a sample rate, both written as XML attributes
 * and notified on the calling thread. Defaults are PCM and Rate8000. It carries the same
 * controller and video template attribute names as PlaybackCamera.
 */
using System.Xml.Serialization;
using Valnebex.Web.Silverlight.Core.Presentation;
using Valnebex.Web.Silverlight.Core.Behaviors;

namespace Valnebex.Web.Silverlight.Core.DomainModel.Playback
{
    [ControllerDataTemplate("PlaybackControllerTemplate")]
    [DataTemplate("PlaybackVideoTemplate")]
    public class PlaybackMicrophone : PlaybackDevice
    {
        private AudioFormat _audioFormat = Valnebex.Web.Silverlight.Core.DomainModel.AudioFormat.PCM;
        private SampleRate _sampleRate = Valnebex.Web.Silverlight.Core.DomainModel.SampleRate.Rate8000;

        [XmlAttribute]
        public AudioFormat AudioFormat
        {
            get { return _audioFormat; }
            set
            {
                _audioFormat = value;
                OnPropertyChanged("AudioFormat");
            }
        }

        [XmlAttribute]
        public SampleRate SampleRate
        {
            get { return _sampleRate; }
            set
            {
                _sampleRate = value;
                OnPropertyChanged("SampleRate");
            }
        }
    }
}
