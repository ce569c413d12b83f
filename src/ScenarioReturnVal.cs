/*
 * Two scenario results: None (0, the default) and Terminate (1).
 */
namespace SymphonyEngine
{
    public enum ScenarioReturnVal
    {
        None,
        Terminate,//シナリオを終了させる
    }
}
