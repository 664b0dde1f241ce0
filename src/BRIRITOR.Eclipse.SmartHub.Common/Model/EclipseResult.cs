/*
 * Wraps a value or an error message. IsError is true only when the message is non-empty, so an
 * empty message counts as success.
 */
namespace BRIRITOR.Eclipse.SmartHub.Common.Model;

public class EclipseResult<T>
{
    public T? Value { get; set; }

    public string? ErrorMessage { get; set; }

    public bool IsError => !string.IsNullOrEmpty(ErrorMessage);

    public EclipseResult(T? value, string? errorMessage)
    {
        Value = value;
        ErrorMessage = errorMessage;
    }
}
