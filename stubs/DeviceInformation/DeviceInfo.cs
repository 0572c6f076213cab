// Stands in for the maker's device information (Oblatix.ManicTime.Shared.DeviceInformation): reads this machine's
// user and a device id (/etc/machine-id where there is one).
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Oblatix.ManicTime.Shared.DeviceInformation
{
    public class DeviceInfo
    {
        public DeviceInfo(string deviceId, string userName)
        {
            DeviceId = deviceId;
            UserName = userName;
        }

        public string DeviceId { get; }

        public string UserName { get; }
    }

    public interface IDeviceInfoReader
    {
        Task<DeviceInfo> ReadAsync(CancellationToken cancellationToken);
    }

    public class DeviceInfoReader : IDeviceInfoReader
    {
        private const string MachineIdFile = "/etc/machine-id";

        public async Task<DeviceInfo> ReadAsync(CancellationToken cancellationToken)
        {
            string deviceId = File.Exists(MachineIdFile)
                ? (await File.ReadAllTextAsync(MachineIdFile, cancellationToken).ConfigureAwait(false)).Trim()
                : Environment.MachineName;
            return new DeviceInfo(deviceId, Environment.UserName);
        }
    }
}
