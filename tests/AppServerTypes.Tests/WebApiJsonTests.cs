/*
 * Checks the JSON shape of the data contracts when written as a response and read back as a
 * request, using plain JsonConvert calls. Members hidden from responses are left out of the
 * written JSON, and members ignored in requests come back as defaults. Flag enums are written as
 * arrays of names. Abstract bases are read as the concrete type named by a field such as
 * ResourceType, ServerType or MapItemType.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JALNOBEX.AppServer.Types;
using JALNOBEX.AppServer.Types.Maps;
using JALNOBEX.Common.Types;
using Xunit;
using Stream = JALNOBEX.AppServer.Types.Streams.Stream;
using VideoStream = JALNOBEX.AppServer.Types.Streams.VideoStream;

namespace AppServerTypes.Tests
{
    // The data contracts written as a response and read as a request through WebApiConverter.
    public class WebApiJsonTests
    {
        [Fact]
        public void Url_IsWrittenWithoutResponseIgnoredMembers_AndReadWithoutRequestIgnoredOnes()
        {
            Guid id = Guid.NewGuid();
            // ServerId is set here but must not appear in the written JSON, and Fixed is set but
            // must read back as false.
            Url url = new Url { Id = id, Name = "door", Fixed = true, ServerId = Guid.NewGuid(), AllowedContent = AllowedContent.Forms | AllowedContent.Scripts };

            JObject json = JObject.Parse(JsonConvert.SerializeObject(url));

            Assert.Equal(id.ToString(), (string)json["Id"]);
            Assert.Equal("Url", (string)json["ResourceType"]);
            // JObject's indexer gives null only for a missing key, because a written null would
            // come back as a JValue, so ServerId and Flags must be left out entirely.
            Assert.Null(json["ServerId"]);
            Assert.Null(json["Flags"]);
            // The two combined flags are written as an array of their names, not as a number.
            Assert.Equal(new[] { "Forms", "Scripts" }, json["AllowedContent"].ToObject<string[]>());

            // Reading as the base Resource must pick Url from ResourceType, while Id and Fixed,
            // though present in the JSON, come back as defaults because they are skipped when read
            // as a request.
            Url read = Assert.IsType<Url>(JsonConvert.DeserializeObject<Resource>(json.ToString()));
            Assert.Equal("door", read.Name);
            Assert.Equal(AllowedContent.Forms | AllowedContent.Scripts, read.AllowedContent);
            Assert.Equal(Guid.Empty, read.Id);
            Assert.False(read.Fixed);
        }

        [Fact]
        public void ResponsesCarryTheirDataMembers_AnAgentWithoutParentAndACluster()
        {
            JObject agent = JObject.Parse(JsonConvert.SerializeObject(new RasAgent { Name = "ras" }));
            // An agent with no parent still writes AppServerId, as the empty Guid, instead of
            // leaving it out.
            Assert.Equal(Guid.Empty.ToString(), (string)agent["AppServerId"]);

            Guid id = Guid.NewGuid(), primary = Guid.NewGuid();
            JObject cluster = JObject.Parse(JsonConvert.SerializeObject(new RNVRCluster { Id = id, PrimaryRNVR = primary, Name = "north" }));
            Assert.Equal(id.ToString(), (string)cluster["Id"]);
            Assert.Equal(primary.ToString(), (string)cluster["PrimaryRNVR"]);
            Assert.Equal("north", (string)cluster["Name"]);
        }

        [Fact]
        public void PolymorphicBases_AreReadAsTheirConcreteTypes()
        {
            // An NVR written and then read as Server comes back as an NVR with its Properties
            // kept.
            Server nvr = JsonConvert.DeserializeObject<Server>(JsonConvert.SerializeObject(new NVR { Name = "rec", Properties = ServerProperties.AutoLogin }));
            Assert.Equal(ServerProperties.AutoLogin, Assert.IsType<NVR>(nvr).Properties);
            // ServerType FullyVirtual selects Device, and JSON with no ServerType at all falls
            // back to the Server base itself.
            Assert.IsType<Device>(JsonConvert.DeserializeObject<Server>("{\"ServerType\":\"FullyVirtual\"}"));
            Assert.IsType<Server>(JsonConvert.DeserializeObject<Server>("{\"Name\":\"plain\"}"));

            // The sample map round-trips through Resource, and its items come back as their
            // concrete classes with a matching MapItemType, while a MapItem whose MapItemType is 0
            // can't be read and throws.
            Map map = Assert.IsType<Map>(JsonConvert.DeserializeObject<Resource>(JsonConvert.SerializeObject(new Map().GetSampleObject())));
            Assert.Contains(map.MapItems, item => item is MapItemCircle && item.MapItemType == MapItemType.Circle);
            Assert.Contains(map.MapItems, item => item is MapItemText);
            Assert.Throws<JsonSerializationException>(() => JsonConvert.DeserializeObject<MapItem>("{\"MapItemType\":0}"));

            VideoStream video = new VideoStream { Name = "main", Quality = 3.7f, SourceId = Guid.NewGuid(), NvrStreamingInfo = Info("rtsp://127.0.0.1/a"), DeviceStreamingInfo = Info("rtsp://127.0.0.1/b") };
            // Read through the Stream base, the video stream keeps Quality, SourceId and the
            // device's own RTSP uri.
            VideoStream readVideo = Assert.IsType<VideoStream>(JsonConvert.DeserializeObject<Stream>(JsonConvert.SerializeObject(video)));
            Assert.Equal(3.7f, readVideo.Quality);
            Assert.Equal(video.SourceId, readVideo.SourceId);
            Assert.True(readVideo.DeviceStreamingInfo.RtspUri == IGCompatibleMediaUri.Parse("rtsp://127.0.0.1/b"));
        }

        /// <summary>
        /// Builds streaming info with a new server id, the given RTSP uri and a fixed HTTP uri, so
        /// a stream's two infos differ only in these values.
        /// </summary>
        private static StreamingInfo Info(string rtsp)
        {
            return new StreamingInfo { ServerId = Guid.NewGuid(), RtspUri = IGCompatibleMediaUri.Parse(rtsp), HttpUri = IGCompatibleMediaUri.Parse("http://127.0.0.1/h") };
        }
    }
}
