/*
 * Eight scenario states, Command (0) through ExpansionCommand (7), in declared order.
 */
namespace SymphonyEngine
{
    public enum ScenarioStatus
    {
        Command,
        Image,
        Text,
        Waittime,
        Waitkeypress,
        Select,
        TrialEnd,
        ExpansionCommand,
    }
}
