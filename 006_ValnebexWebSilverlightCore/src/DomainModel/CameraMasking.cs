/*
 * Holds a camera's masking settings as XML attributes, the same four values VideoMasker renders:
 * an on/off integer, the block bitmap and the bitmap's grid size. Each setter raises
 * PropertyChanged only when the value actually changes.
 */
using System.ComponentModel;
using System.Windows;
using System.Xml.Serialization;

namespace Valnebex.Web.Silverlight.Core.DomainModel
{
    public class CameraMasking : NotifyPropertyChangedBase
    {
        private byte[] _BlockMapBytes;

        /// <summary>
        /// XmlSerializer writes a byte[] attribute as base64 text.
        /// </summary>
        [XmlAttribute]
        public byte[] BlockMapBytes
        {
            get { return _BlockMapBytes; }
            set 
            {
                // The array is compared by reference: assigning a new array with the same bytes
                // still notifies, but changing bytes inside the current array does not.
                if (!ReferenceEquals(_BlockMapBytes, value))
                {
                    _BlockMapBytes = value;
                    OnPropertyChanged("BlockMapBytes");
                }
            }
        }

        private int _UseMasking;
    
        [XmlAttribute]
        public int UseMasking
        {
            get { return _UseMasking; }
            set 
            {
                if (_UseMasking != value)
                {
                    _UseMasking = value;
                    OnPropertyChanged("UseMasking");
                }
            }
        }

        private int _BlocksPerRow;

        [XmlAttribute]
        public int BlocksPerRow
        {
            get { return _BlocksPerRow; }
            set 
            {
                if (_BlocksPerRow != value)
                {
                    _BlocksPerRow = value;
                    OnPropertyChanged("BlocksPerRow");
                }
            }
        }
              
        private int _BlocksPerColumn;

        [XmlAttribute]
        public int BlocksPerColumn
        {
            get { return _BlocksPerColumn; }
            set 
            {
                if (_BlocksPerColumn != value)
                {
                    _BlocksPerColumn = value;
                    OnPropertyChanged("BlocksPerColumn");
                }
            }
        }
    }
}
