/*
 * Float constants for pi and degree–radian conversion.
 */
namespace DigitalRubyShared
{
    public static class MathHelpers
    {
        public const float PI = 3.14159265f;
        public const float Deg2Rad = PI / 180.0f;
        public const float Rad2Deg = 180.0f / PI;
    }
}
