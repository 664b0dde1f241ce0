/*
 * Represents an outcome holding either a success value or an error, built only through the Success
 * and Failure factories. Map converts a success value and passes a failure through.
 */
namespace BRIRITOR.Eclipse.Shared.Model.Result;


public class Result<T, TError>
{
    public bool IsSuccess { get; }

    /// <summary>
    /// Reading Value on a failure throws InvalidOperationException rather than returning the
    /// default that Failure stored.
    /// </summary>
    public T Value
    {
        get
        {
            if (!IsSuccess)
            {
                throw new InvalidOperationException("Result is not successful");
            }

            return _value;
        }
        private set
        {
            _value = value;
        }
    }

    /// <summary>
    /// Mirrors Value: reading Error on a success throws.
    /// </summary>
    public TError Error
    {
        get
        {
            if (IsSuccess)
            {
                throw new InvalidOperationException("Result is successful");
            }

            return _error;
        }
        private set
        {
            _error = value;
        }
    }

    private T _value;

    private TError _error;

    private Result(bool isSuccess, T value, TError error)
    {
        IsSuccess = isSuccess;
        _value = value;
        _error = error;
    }

    public static Result<T, TError> Success(T value)
    {
        return new Result<T, TError>(true, value, default!);
    }

    public static Result<T, TError> Failure(TError error)
    {
        return new Result<T, TError>(false, default!, error);
    }
}

public static class ResultExtension
{
    /// <summary>
    /// On failure, map is never called and the same error is rewrapped as the new result type. On
    /// success, map runs once, and any exception it throws propagates.
    /// </summary>
    public static Result<T2, TError> Map<T1, T2, TError>(this Result<T1, TError> result, Func<T1, T2> map)
    {
        if (!result.IsSuccess)
        {
            return Result<T2, TError>.Failure(result.Error);
        }

        return Result<T2, TError>.Success(map(result.Value));
    }
}
