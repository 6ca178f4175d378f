/*
 * Opens a Windows connection to a disk share with the given credentials and cancels it again on
 * Dispose, so the share is usable for the lifetime of the object. The constructor fills a
 * NETRESOURCE describing the share and passes it to WNetAddConnection2 from mpr.dll. Dispose hands
 * the same remote name to WNetCancelConnection2. Wrapping the object in a using block scopes
 * access to the share.
 */
using System;
using System.Runtime.InteropServices;

namespace Ralvitix.LogikCS.Tools
{
    public sealed class NetworkConnection : IDisposable
    {
        #region Public Constructors

        /// <summary>
        /// Throws Win32Exception carrying the native error code when the connection cannot be made,
        /// so a caller never receives an object for a failed connection.
        /// </summary>
        public NetworkConnection(string networkName, string userName, string password)
        {
            _networkName = networkName;

            // Only type and remote name are set; lpLocalName stays null, so no drive letter is
            // mapped and the share is reached by its UNC name.
            var args = new NETRESOURCE
            {
                dwType = ResourceType.RESOURCETYPE_DISK,
                lpRemoteName = networkName
            };

            // The native signature takes the password before the user name; flags 0 requests no
            // persistent or interactive connection.
            int result = WNetAddConnection2(ref args, password, userName, 0);

            if (result != 0)
                throw ( new System.ComponentModel.Win32Exception(result, "Cannot connect to network share: " + networkName) );
        }

        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// fForce true cancels the connection even with files still open; the returned code is
        /// discarded, so Dispose never throws.
        /// </summary>
        public void Dispose() => WNetCancelConnection2(_networkName, 0, true);

        #endregion Public Methods

        #region Fields

        private readonly string _networkName;

        [DllImport("mpr.dll", EntryPoint = "WNetAddConnection2", CharSet = CharSet.Unicode)]
        private static extern int WNetAddConnection2(ref NETRESOURCE lpNetResource, string lpPassword, string lpUserName, int dwFlags);

        // ######## ######## ######## ########
        // Import DLL: Netzlaufwerke abbauen
        // ######## ######## ######## ########
        [DllImport("mpr.dll", EntryPoint = "WNetCancelConnection2", CharSet = CharSet.Unicode)]
        private static extern int WNetCancelConnection2(string lpName, int dwFlags, bool fForce);

        #endregion Fields

        /// <summary>
        /// Sequential Unicode layout makes the fields marshal in declaration order as wide strings,
        /// matching the Unicode entry points; reordering fields would break the native call.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct NETRESOURCE
        {
            public ResourceScope dwScope;

            public ResourceType dwType;

            public ResourceDisplayType dwDisplayType;

            public ResourceUsage dwUsage;

            public string? lpLocalName;

            public string? lpRemoteName;

            public string? lpComment;

            public string? lpProvider;
        }

        private enum ResourceDisplayType
        {
            RESOURCEDISPLAYTYPE_SHARE = 0x00000003,
        }

        private enum ResourceScope
        {
            RESOURCE_CONNECTED = 0x00000001,
            RESOURCE_GLOBALNET = 0x00000002,
            RESOURCE_REMEMBERED = 0x00000003,
            RESOURCE_RECENT = 0x00000004,
            RESOURCE_CONTEXT = 0x00000005,
        }

        private enum ResourceType
        {
            RESOURCETYPE_DISK = 0x00000001,
        }

        private enum ResourceUsage
        {
            RESOURCEUSAGE_CONNECTABLE = 0x00000001,
        }
    }
}
