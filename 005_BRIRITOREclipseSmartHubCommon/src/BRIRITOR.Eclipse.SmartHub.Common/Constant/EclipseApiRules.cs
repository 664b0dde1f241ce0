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
        Processing = 3
    }
