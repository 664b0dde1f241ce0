/*
 * Declares a read-only, typed Value that implementing types expose.
 */
namespace BRIRITOR.Eclipse.Shared.Attributes
{
    public interface IAttribute<T>
    {
        T Value { get; }
    }
}
