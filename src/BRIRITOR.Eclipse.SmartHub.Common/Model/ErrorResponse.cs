/*
 * Describes an error payload: a list of error details plus a total count, each detail holding an
 * application code, an HTTP code and short, long and title messages.
 */
using System.Dynamic;

namespace BRIRITOR.Eclipse.SmartHub.Common.Model;

public class ErrorResponse
{
    public List<ErrorDetail>? Errors { get; set; }

    public int Total { get; set; }
}

public class ErrorDetail
{
    public int ErrorCode { get; set; }

    public string? ErrorName { get; set; }

    public string? Message { get; set; }

    public string? LongMessage { get; set; }

    public string? MessageTitle { get; set; }

    public int HttpErrorCode { get; set; }
}
