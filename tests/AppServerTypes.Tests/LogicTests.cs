/*
 * Checks, with xUnit facts that each build their own objects, how app-server types behave where
 * they do more than hold data: parsing and formatting, range checks, id mapping, building streams
 * from JSON, deep copies, settings serialization, sample objects, exception text and removing
 * duplicate errors. The facts share no state. The one exception is the Area fact, which switches
 * the thread's current culture and restores it in a finally block, so later facts on the same
 * thread see the old culture.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using JALNOBEX.AppServer.Types;
using JALNOBEX.AppServer.Types.AuthenticationServices;
using JALNOBEX.AppServer.Types.ExportMedia;
using JALNOBEX.AppServer.Types.Maps;
using JALNOBEX.AppServer.Types.QuickSetup;
using JALNOBEX.AppServer.Types.Recordings;
using JALNOBEX.AppServer.Types.Streams;
using JALNOBEX.Common.Errors;
using JALNOBEX.Common.Types;
using JALNOBEX.Common.Types.Exceptions;
using JALNOBEX.NVR.Types;
using Newtonsoft.Json.Linq;
using Xunit;

namespace AppServerTypes.Tests
{
    // The methods of 007 that hold logic.
    public class LogicTests
    {
        [Fact]
        public void Area_TextForm_RoundTrips_AndRejectsEmptyOrWrongCount()
        {
            // Parse reads four comma-separated numbers, and the assertions require them to land in
            // the order Bottom, Top, Right, Left, with ToString writing that same order back, so
            // the text round-trips unchanged.
            Area area = Area.Parse("1,0,1,0");
            Assert.Equal(new[] { 1f, 0f, 1f, 0f }, new[] { area.Bottom, area.Top, area.Right, area.Left });
            Assert.Equal("1,0,1,0", area.ToString());
            // An empty string is rejected with ArgumentNullException rather than FormatException,
            // while three values instead of four give FormatException.
            Assert.Throws<ArgumentNullException>(() => Area.Parse(""));
            Assert.Throws<FormatException>(() => Area.Parse("1,0,1"));

            // Fractions keep the point under a culture that writes a decimal comma.
            CultureInfo culture = CultureInfo.CurrentCulture;
            // de-DE writes one half as 0,5, so Parse and ToString must both ignore the current
            // culture for 0.5 and 0.25 to survive the round trip below.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Area half = Area.Parse("0.5,0,1,0.25");
                Assert.Equal(0.5f, half.Bottom);
                Assert.Equal("0.5,0,1,0.25", half.ToString());
            }
            finally
            {
                // Restoring the culture in finally keeps a failed assertion from leaving de-DE set
                // for other tests on this thread.
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void PtzSettings_Validate_PassesInRange_AndThrowsOutOfRange()
        {
            // A pan speed of -1 and a tilt speed of 1 both pass, so the allowed range includes
            // both ends, while a zoom speed just above 1 must throw ErrorException.
            PtzSettings.Validate(new PtzSettings { PanSpeed = -1f, TiltSpeed = 1f });
            Assert.Throws<ErrorException>(() => PtzSettings.Validate(new PtzSettings { ZoomSpeed = 1.01f }));
        }

        [Fact]
        public void ServerSubTypeConverter_MapsProviderIds()
        {
            Assert.Equal(ServerSubType.ValnebexNetDevice, ServerSubTypeConverter.GetServerSubType(ProviderIdentifier.ValnebexNet));
            Assert.Equal(ServerSubType.EventFramework, ServerSubTypeConverter.GetServerSubType(ProviderIdentifier.EventsFramework));
            Assert.Equal(ServerSubType.GenericRTSP, ServerSubTypeConverter.GetServerSubType(ProviderIdentifier.GenericRTSP));
            // A new random Guid matches no known provider, so the converter must fall back to
            // ServerSubType.None instead of throwing.
            Assert.Equal(ServerSubType.None, ServerSubTypeConverter.GetServerSubType(Guid.NewGuid()));
        }

        [Fact]
        public void StreamCreate_BuildsTheStreamItsSourceTypeNames()
        {
            string info = "{\"ServerId\":\"" + Guid.NewGuid() + "\",\"RtspUri\":\"rtsp://127.0.0.1/s\",\"HttpsUri\":null}";
            // common holds the fields every stream shares, with the same streaming info, whose
            // HttpsUri is null, used for both the NVR and the device entries; each case below puts
            // its own SourceType and type-specific fields in front of it.
            string common = "\"Id\":\"" + Guid.NewGuid() + "\",\"SourceId\":\"" + Guid.NewGuid() + "\",\"Name\":\"s\",\"Enabled\":true,\"NvrStreamingInfo\":" + info + ",\"DeviceStreamingInfo\":" + info;

            // SourceType selects the concrete class: VideoSource yields a VideoStream whose FPS
            // and Quality are read as the floats 12.5 and 3.7.
            VideoStream video = Assert.IsType<VideoStream>(Stream.Create(JObject.Parse("{\"SourceType\":\"VideoSource\",\"Encoding\":0,\"FPS\":12.5,\"Quality\":3.7," + common + "}")));
            Assert.Equal(3.7f, video.Quality);
            Assert.Equal(12.5f, video.FPS);
            Assert.True(video.NvrStreamingInfo.RtspUri == IGCompatibleMediaUri.Parse("rtsp://127.0.0.1/s"));
            // EncodingProfile is given by its name and ConstantBitRate as true, and this JSON has
            // no FPS or Quality, so Create must not require them.
            VideoStream profiled = (VideoStream)Stream.Create(JObject.Parse("{\"SourceType\":\"VideoSource\",\"Encoding\":0,\"EncodingProfile\":\"High\",\"ConstantBitRate\":true," + common + "}"));
            Assert.True(profiled.EncodingProfile == EncodingProfiles.High && profiled.ConstantBitRate);

            // AudioSource yields an AudioStream with the integer SampleRate, and Enabled comes
            // from the shared fields.
            AudioStream audio = Assert.IsType<AudioStream>(Stream.Create(JObject.Parse("{\"SourceType\":\"AudioSource\",\"Encoding\":0,\"SampleRate\":8000," + common + "}")));
            Assert.Equal(8000, audio.SampleRate);
            Assert.True(audio.Enabled);
        }

        [Fact]
        public void ClonesAndCopyConstructors_CopyEverythingAndShareNothingMutable()
        {
            // One sample StreamingInfo feeds both the audio and the video stream, so each clone's
            // copy can be compared with the same original.
            StreamingInfo info = new StreamingInfo().GetSampleObject() as StreamingInfo;
            AudioStream audio = new AudioStream { Name = "a", SampleRate = 8000, DeviceStreamingInfo = info, Multicast = new MulticastConfiguration { Port = 5000 } };
            // Clone must deep-copy, so the streaming info and the multicast configuration come
            // back as new objects with equal values and changing the clone leaves the original
            // untouched.
            AudioStream audioClone = (AudioStream)audio.Clone();
            Assert.NotSame(info, audioClone.DeviceStreamingInfo);
            Assert.True(audioClone.DeviceStreamingInfo.HttpUri == info.HttpUri && audioClone.DeviceStreamingInfo.HttpsUri == info.HttpsUri);
            Assert.Equal(5000, audioClone.Multicast.Port);
            Assert.NotSame(audio.Multicast, audioClone.Multicast);

            VideoStream videoClone = (VideoStream)new VideoStream { Quality = 2.5f, NvrStreamingInfo = info }.Clone();
            Assert.Equal(2.5f, videoClone.Quality);
            Assert.True(videoClone.NvrStreamingInfo.HttpsUri == info.HttpsUri);

            Guid nvrId = Guid.NewGuid();
            // The constructor wraps a plain TrackRecordingSummary together with an NVR id, and
            // Clone must return the derived type and keep that id.
            NvrTrackRecordingSummary summary = new NvrTrackRecordingSummary(new TrackRecordingSummary(), nvrId);
            Assert.Equal(nvrId, Assert.IsType<NvrTrackRecordingSummary>(summary.Clone()).NvrId);

            ExportMediaItem item = new ExportMediaItem { ResourceId = Guid.NewGuid(), RemoveMask = true };
            // The report's constructor copies the entry's item into a new ExportMediaItem that
            // keeps the same ResourceId and RemoveMask.
            ExportMediaItemReport report = new ExportMediaItemReport(new ExportMediaEntry { InternalId = "7", Item = item });
            Assert.NotSame(item, report.ItemEntry.Item);
            Assert.Equal(item.ResourceId, report.ItemEntry.Item.ResourceId);
            Assert.True(report.ItemEntry.Item.RemoveMask);
        }

        [Fact]
        public void AuthenticationSettings_SerializeAndDeserialize()
        {
            ActiveDirectorySettings directory = ActiveDirectorySettings.Deserialize(new ActiveDirectorySettings { Host = "dc1", UseSSL = true, Username = "u" }.Serialize());
            Assert.Equal("dc1", directory.Host);
            Assert.True(directory.UseSSL);
            Assert.Equal("u", directory.Username);
            // Deserialize(null) still returns an object, whose Host is null, rather than throwing
            // or returning null.
            Assert.Null(ActiveDirectorySettings.Deserialize(null).Host);

            Guid role = Guid.NewGuid();
            EmergencySettings emergency = EmergencySettings.Deserialize(new EmergencySettings { AuthorizationRoleId = role, UpTime = TimeSpan.FromHours(2) }.Serialize());
            Assert.Equal(role, emergency.AuthorizationRoleId);
            Assert.Equal(TimeSpan.FromHours(2), emergency.UpTime);
            // An empty string yields settings whose role id is Guid.Empty, not an exception.
            Assert.Equal(Guid.Empty, EmergencySettings.Deserialize("").AuthorizationRoleId);
        }

        [Fact]
        public void MapSample_HoldsOneItemOfEachConcreteType()
        {
            // The sample map must hold exactly four items, one each of circle, image, polygon and
            // text, compared by sorted type name, and it must have a map image.
            Map sample = (Map)new Map().GetSampleObject();
            Assert.Equal(new[] { "MapItemCircle", "MapItemImage", "MapItemPolygon", "MapItemText" }, sample.MapItems.Select(i => i.GetType().Name).OrderBy(n => n));
            Assert.NotNull(sample.MapImage);
        }

        [Fact]
        public void NoPermissionException_NamesTheMissingPermissions()
        {
            // Two combined flags give one message that names both, separated by a comma and a
            // space.
            Assert.Equal("Missing Live, PTZ permission", new NoPermissionException(Permissions.Live | Permissions.PTZ).Message);
        }

        [Fact]
        public void ServerReport_AddError_KeepsEachErrorOnce_AlsoThroughTheDataContract()
        {
            ServerReport report = new ServerReport();
            // Adding a text that is already stored adds nothing, so these three calls leave two
            // entries.
            report.AddError("timeout");
            report.AddError("timeout");
            report.AddError("refused");
            // Changing element 0 of the returned list does not change the report, since the sorted
            // errors are still refused and timeout, so Errors hands out a copy.
            report.Errors[0] = "changed";
            Assert.Equal(new[] { "refused", "timeout" }, report.Errors.OrderBy(e => e));

            // a report read back through the data contract, as a service hands it on
            string xml = "<ServerReport xmlns=\"http://PritaVio/2013/01/ServerReport\"><Errors xmlns:a=\"http://schemas.microsoft.com/2003/10/Serialization/Arrays\"><a:string>timeout</a:string></Errors></ServerReport>";
            // DataContractSerializer builds the object without running its constructor, so this
            // checks that Errors still returns the single stored error for a report made that way.
            using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(new System.IO.StringReader(xml)))
                Assert.Equal(new[] { "timeout" }, ((ServerReport)new DataContractSerializer(typeof(ServerReport)).ReadObject(reader)).Errors);
        }
    }
}
