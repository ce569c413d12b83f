/*
 * A two-valued enum naming a side: Left (0) or Right (1).
 */
namespace SymphonyEngine
{
    public enum GaugeAttribute
    {
        Left,
        Right
    }
}
