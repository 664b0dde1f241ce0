/*
 * Lists the connection and authentication states, each with a display string in its Description
 * attribute, and fixes each state's integer value explicitly, from Online as 0 to Authenticated as
 * 8.
 */
using System.ComponentModel;

namespace BRIRITOR.Eclipse.SmartHub.Common;

    public enum ConnectionStatus
    {
        [Description("Online")]
        Online = 0,
        [Description("Error")]
        Error = 1,
        [Description("Connecting")]
        Connecting = 2,
        [Description("Processing")]
        Processing = 3,
        [Description("Not Started")]
        NotStarted = 4,
        [Description("Connected")]
        Connected = 5,
        [Description("Failed")]
        Failed = 6,
        [Description("Offline")]
        Offline = 7,
        [Description("Authenticated")]
        Authenticated = 8
    }
