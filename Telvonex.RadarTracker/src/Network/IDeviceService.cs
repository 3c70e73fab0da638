/*
 * Works with a network device: its credentials and user accounts, its info and views, and its
 * parameter maps. UpdateCredentials and LoadDeviceInfo hand back a Device instead of returning
 * void.
 */
using System.Collections.Generic;
using System.Net;
using System.Threading;

namespace Telvonex.RadarTracker.Network
{
    public interface IDeviceService
    {
        Device UpdateCredentials(Device device, string userName, string password);

        Device LoadDeviceInfo(Device device);

        ICredentials GetCredentials(Device device);

        ICredentials GetCredentials(Device device, UserAccount userAccount);

        IList<DeviceView> DownloadDeviceViews(Device device);

        /// <summary>
        /// Reads a string map of parameters for a group filter; the token and the user account are
        /// optional, the account defaulting to null.
        /// </summary>
        IDictionary<string, string> ReadParameters(Device device, string groupFilter,
            CancellationToken ct = default, UserAccount userAccount = null);

        bool WriteParameters(Device device, Dictionary<string, string> parameters, CancellationToken ct = default);

        UserAccount InstallUserAccount(Device device, AccountType type, string user, string password);
    }
}
