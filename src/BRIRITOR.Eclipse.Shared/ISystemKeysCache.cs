/*
 * Exposes the current and previous AppKey values, a loaded flag and error text, filled by
 * LoadSystemKeys and disposable.
 */
using System;
using BRIRITOR.Eclipse.Shared.Model;

namespace BRIRITOR.Eclipse.Shared
{
    public interface ISystemKeysCache : IDisposable
    {
        AppKey CurrentKeys { get; }

        AppKey PreviousKeys { get; }

        bool IsKeysLoaded { get; }

        string Error { get; }

        bool LoadSystemKeys();
    }
}
