/*
 * Holds a device identity and the site it belongs to, and gives the pair value semantics. Equals
 * compares the device ID, device type, both site ID parts and site type inside the device address,
 * then the name, both site ID parts and site type of the site address. GetHashCode mixes only a
 * subset of those fields. ToString builds a display label from the site and device names.
 */
using System;
using ValnebexDotNet;

namespace ArchivePlayer
{
    public class CapDeviceInfo
    {
        public DeviceIdentity DeviceAddress;
        public SiteIdentity SiteAddress;

        /// <summary>
        /// Returns false for null or for any object that is not a CapDeviceInfo; otherwise fields
        /// are compared one by one and the first mismatch returns false. The device's own name is
        /// not compared, so two entries that differ only in device name are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            CapDeviceInfo deviceInfo = obj as CapDeviceInfo;
            if (deviceInfo == null)
                return false;
            //DeviceIdentity
            if (deviceInfo.DeviceAddress.deviceAddress.deviceID != DeviceAddress.deviceAddress.deviceID)
                return false;
            if (deviceInfo.DeviceAddress.deviceAddress.deviceType != DeviceAddress.deviceAddress.deviceType)
                return false;
            if (deviceInfo.DeviceAddress.deviceAddress.siteID.part1 != DeviceAddress.deviceAddress.siteID.part1)
                return false;
            if (deviceInfo.DeviceAddress.deviceAddress.siteID.part2 != DeviceAddress.deviceAddress.siteID.part2)
                return false;
            if (deviceInfo.DeviceAddress.deviceAddress.siteType != DeviceAddress.deviceAddress.siteType)
                return false;

            //SiteIdentity
            if (deviceInfo.SiteAddress.name != SiteAddress.name)
                return false;
            if (deviceInfo.SiteAddress.siteID.part1 != SiteAddress.siteID.part1)
                return false;
            if (deviceInfo.SiteAddress.siteID.part2 != SiteAddress.siteID.part2)
                return false;
            if (deviceInfo.SiteAddress.siteType != SiteAddress.siteType)
                return false;

            return true;
        }

        /// <summary>
        /// Hashing goes by value, using the device ID and the site name, so equal objects get the
        /// same hash.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                // Standard 17/31 combining, for example field hashes 5 and 7 give (17*31+5)*31+7 =
                // 16499; unchecked lets larger products wrap instead of throwing on overflow.
                int hash = 17;
                if (DeviceAddress != null)
                    hash = hash * 31 + DeviceAddress.deviceAddress.deviceID.GetHashCode();
                if (SiteAddress != null && SiteAddress.name != null)
                    hash = hash * 31 + SiteAddress.name.GetHashCode();
                return hash;
            }
        }

        public override string ToString()
        {
            // Gives "Site - Device" when the site has a non-empty name, only the device name
            // otherwise, and the default type name when no device is set.
            if (DeviceAddress != null)
            {
                if (SiteAddress != null && !String.IsNullOrEmpty(SiteAddress.name))
                    return String.Format("{0} - {1}", SiteAddress.name, DeviceAddress.name);
                else
                    return DeviceAddress.name;
            }
            else
                return base.ToString();
        }
    }
}
