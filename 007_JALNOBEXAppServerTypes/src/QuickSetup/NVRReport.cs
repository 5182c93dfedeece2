/*
 * Extends ServerReport with storage and sync flags and a device count. Each constructor passes its
 * arguments straight to the matching ServerReport constructor.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using JALNOBEX.Common.Serialization;
using JALNOBEX.Common.Types;
using JALNOBEX.Common.Types.Discovery;
using JALNOBEX.WebApi.Converters;

namespace JALNOBEX.AppServer.Types.QuickSetup
{
    [DataContract(Namespace = "http://PritaVio/2013/01/NVRReport")]
    [JsonConverter(typeof (WebApiConverter))]
    public class NVRReport : ServerReport
    {
        public NVRReport()
        {
        }

        public NVRReport(Guid id, DeviceDiscoveryInfo deviceInfo)
            : base(id, deviceInfo)
        {
        }

        public NVRReport(DeviceDiscoveryInfo deviceInfo)
            : base(deviceInfo)
        {
        }

        [DataMember]
        public bool IsStorageSet { get; set; }
        [DataMember]
        public bool IsNoStorage { get; set; }
        [DataMember]
        public bool IsSynced { get; set; }
        /// <summary>
        /// The only property here without DataMember, so it stays out of the data contract while
        /// the flags above are part of it.
        /// </summary>
        public int DeviceCount { get; set; }
    }
}
