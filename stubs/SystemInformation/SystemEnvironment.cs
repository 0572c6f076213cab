// Stands in for the maker's SystemEnvironment (Oblatix.ManicTime.Shared.SystemInformation): the environment (device and
// user) the migrated timelines belong to, with an id derived from the device id and the user name.
using System;
using System.Security.Cryptography;
using System.Text;
using Oblatix.ManicTime.Shared.DeviceInformation;

namespace Oblatix.ManicTime.Shared.SystemInformation
{
    public class SystemEnvironment
    {
        public SystemEnvironment(DeviceInfo deviceInfo)
        {
            byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(deviceInfo.DeviceId + "|" + deviceInfo.UserName));
            EnvironmentId = new Guid(hash.AsSpan(0, 16)).ToString("N");
        }

        public string EnvironmentId { get; }
    }
}
