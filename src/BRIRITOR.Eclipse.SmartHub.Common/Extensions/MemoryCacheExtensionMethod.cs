/*
 * Adds a lookup to IMemoryCache that reads an access token cached under the integer connection id
 * and returns false when the cache holds no string under that id.
 */
using Microsoft.Extensions.Caching.Memory;

namespace BRIRITOR.Eclipse.SmartHub.Common.Extensions;

public static class MemoryCacheExtensionMethod
{
    public static bool GetAccessTokenByConnId(this IMemoryCache memoryCache, int connId, out string accessToken)
    {
        // get AccessToken from memCache using connId
        return memoryCache.TryGetValue(connId, out accessToken);
    }
}
