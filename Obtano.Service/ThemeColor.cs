/*
 * Names the two theme colors: White and Yellow.
 */
namespace Obtano.Service
{
    public enum ThemeColor
    {
        White,
        Yellow
    }
}
