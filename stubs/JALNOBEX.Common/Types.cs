// Stand-in for the maker's JALNOBEX.Common library (namespace JALNOBEX.Common.Types): the types that
// 007_JALNOBEXAppServerTypes uses, with only the members it calls. Enum values are the stand-in's own
// except where 007 names one (ServerType.ApplicationServer = 1400).
using System;
using System.ComponentModel;
using System.Globalization;

namespace JALNOBEX.Common.Types
{
    /// <summary>A type that offers a sample instance for the API help page.</summary>
    public interface IHaveSampleObject
    {
        object GetSampleObject();
    }

    public interface IPassword
    {
        string Password { get; set; }
    }

    public interface ICredentials
    {
        string Username { get; set; }
        string Password { get; set; }
    }

    public interface IChangePassword
    {
        string Username { get; set; }
        string Password { get; set; }
        string NewPassword { get; set; }
    }

    public class EndPoint
    {
    }

    public class Credentials
    {
    }

    public class SystemTimeInfo
    {
    }

    public class MulticastConfiguration
    {
        public int Port { get; set; }
        public string Address { get; set; }
        public bool AutoStart { get; set; }
        public int TTL { get; set; }
    }

    public class TrackRecordingInfo : IHaveSampleObject
    {
        public object GetSampleObject()
        {
            return new TrackRecordingInfo();
        }
    }

    /// <summary>A four-part version number, A.B.C.D; its JSON form is that text.</summary>
    [TypeConverter(typeof(VersionConverter))]
    public class Version
    {
        private readonly System.Version value;

        public Version(string version)
        {
            value = System.Version.Parse(version);
        }

        public override string ToString()
        {
            return value.ToString();
        }

        private class VersionConverter : TypeConverter
        {
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
            }

            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
                return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
            }

            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
                return value is string ? new Version((string)value) : base.ConvertFrom(context, culture, value);
            }
        }
    }

    /// <summary>A media address; Parse(null) gives null, == compares the text, and its JSON form is a string.</summary>
    [TypeConverter(typeof(MediaUriConverter))]
    public class IGCompatibleMediaUri
    {
        private readonly Uri uri;

        private IGCompatibleMediaUri(Uri uri)
        {
            this.uri = uri;
        }

        public static IGCompatibleMediaUri Parse(string uri)
        {
            return uri == null ? null : new IGCompatibleMediaUri(new Uri(uri, UriKind.Absolute));
        }

        public override string ToString()
        {
            return uri.OriginalString;
        }

        public override bool Equals(object obj)
        {
            IGCompatibleMediaUri other = obj as IGCompatibleMediaUri;
            return other != null && uri.Equals(other.uri);
        }

        public override int GetHashCode()
        {
            return uri.GetHashCode();
        }

        public static bool operator ==(IGCompatibleMediaUri a, IGCompatibleMediaUri b)
        {
            return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
        }

        public static bool operator !=(IGCompatibleMediaUri a, IGCompatibleMediaUri b)
        {
            return !(a == b);
        }

        private class MediaUriConverter : TypeConverter
        {
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
            }

            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
                return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
            }

            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
                return value is string ? Parse((string)value) : base.ConvertFrom(context, culture, value);
            }
        }
    }

    public enum ServerType
    {
        AppServer = 1,
        ApplicationServer = 1400,
        FullyVirtual,
        NVR,
        RasAgent,
    }

    public enum RedundantType
    {
    }

    public enum EventState
    {
    }

    public enum SuccessMode
    {
    }

    public enum DigitalIOState
    {
    }

    public enum EventModes
    {
    }

    public enum IPMode
    {
    }

    public enum TransportMode
    {
    }

    public enum AudioEncodingType
    {
    }

    public enum VideoEncodingType
    {
    }

    public enum EncodingProfiles
    {
        Main,
        Main10,
        Baseline,
        Extended,
        High,
        Simple,
        AdvancedSimple,
    }
}
