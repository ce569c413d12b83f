/*
 * Ten connection steps, Signin (0) to SessionJoinError (9), with error steps after create, search
 * and join.
 */
namespace SymphonyEngine
{
    public enum TaskNetworkConnectStep
    {
        Signin,
        Match,
        Connect,
        SessionCreate,
        SessionCreateError,
        SessionSearch,
        SessionSearchError,
        SessionSelect,
        SessionJoin,
        SessionJoinError,
    }
}
