// Stand-in for Microsoft.Xna.Framework.Net, Xbox LIVE's session service: a plain session list
// held in this process, so that creating, finding and joining a session run for real between
// the calls of one program. Only the members that the game calls are here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    public enum NetworkSessionType
    {
        SystemLink,
        PlayerMatch,
    }

    /// <summary>
    /// Search properties; the stand-in matches on the session type alone.
    /// </summary>
    public class NetworkSessionProperties
    {
    }

    public class NetworkSession : IDisposable
    {
        private static readonly List<NetworkSession> openSessions = new List<NetworkSession>();

        private readonly NetworkSessionType sessionType;
        private readonly int maxGamers;
        private readonly string hostGamertag;
        private int gamerCount;
        private bool isDisposed;

        private NetworkSession(NetworkSessionType sessionType, int maxGamers, string hostGamertag, int gamerCount)
        {
            this.sessionType = sessionType;
            this.maxGamers = maxGamers;
            this.hostGamertag = hostGamertag;
            this.gamerCount = gamerCount;
        }

        /// <summary>
        /// Ends the session: it is no longer found, and joins to it fail.
        /// </summary>
        public void Dispose()
        {
            lock (openSessions)
            {
                isDisposed = true;
                openSessions.Remove(this);
            }
        }

        public static IAsyncResult BeginCreate(NetworkSessionType sessionType, int maxLocalGamers, int maxGamers, AsyncCallback callback, object asyncState)
        {
            return Run(() =>
            {
                string host = null;
                foreach (SignedInGamer gamer in Gamer.SignedInGamers)
                {
                    host = gamer.Gamertag;
                    break;
                }
                if (host == null)
                {
                    throw new InvalidOperationException("A session needs a signed-in gamer to host it.");
                }
                // The session starts counting maxLocalGamers as its players, not the number of
                // gamers who are signed in. A later join is refused only when that count plus the
                // joiner's maxLocalGamers goes over maxGamers.
                NetworkSession session = new NetworkSession(sessionType, maxGamers, host, maxLocalGamers);
                lock (openSessions)
                {
                    openSessions.Add(session);
                }
                return session;
            }, callback, asyncState);
        }

        public static NetworkSession EndCreate(IAsyncResult result)
        {
            return (NetworkSession)End(result);
        }

        public static IAsyncResult BeginFind(NetworkSessionType sessionType, int maxLocalGamers, NetworkSessionProperties searchProperties, AsyncCallback callback, object asyncState)
        {
            return Run(() =>
            {
                List<AvailableNetworkSession> found = new List<AvailableNetworkSession>();
                lock (openSessions)
                {
                    foreach (NetworkSession session in openSessions)
                    {
                        if (session.sessionType == sessionType)
                        {
                            found.Add(new AvailableNetworkSession(session, maxLocalGamers));
                        }
                    }
                }
                return new AvailableNetworkSessionCollection(found);
            }, callback, asyncState);
        }

        public static AvailableNetworkSessionCollection EndFind(IAsyncResult result)
        {
            return (AvailableNetworkSessionCollection)End(result);
        }

        public static IAsyncResult BeginJoin(AvailableNetworkSession availableSession, AsyncCallback callback, object asyncState)
        {
            return Run(() =>
            {
                NetworkSession session = availableSession.Session;
                lock (openSessions)
                {
                    if (session.isDisposed)
                    {
                        throw new InvalidOperationException("The session has ended.");
                    }
                    if (session.gamerCount + availableSession.LocalGamers > session.maxGamers)
                    {
                        throw new InvalidOperationException("The session is full.");
                    }
                    session.gamerCount += availableSession.LocalGamers;
                }
                return session;
            }, callback, asyncState);
        }

        public static NetworkSession EndJoin(IAsyncResult result)
        {
            return (NetworkSession)End(result);
        }

        internal string HostGamertag
        {
            get { return hostGamertag; }
        }

        /// <summary>
        /// The operation runs at once on the calling thread, and the callback runs before the
        /// IAsyncResult is returned. XNA's Begin methods instead return while the work is still
        /// pending and call back later. An exception is caught and kept, and the matching End call
        /// throws it again.
        /// </summary>
        private static IAsyncResult Run(Func<object> operation, AsyncCallback callback, object asyncState)
        {
            SessionAsyncResult result = new SessionAsyncResult(asyncState);
            try
            {
                result.Value = operation();
            }
            catch (Exception e)
            {
                result.Error = e;
            }
            result.Complete();
            if (callback != null)
            {
                callback(result);
            }
            return result;
        }

        private static object End(IAsyncResult result)
        {
            SessionAsyncResult sessionResult = (SessionAsyncResult)result;
            if (sessionResult.Error != null)
            {
                throw new InvalidOperationException(sessionResult.Error.Message, sessionResult.Error);
            }
            return sessionResult.Value;
        }

        private class SessionAsyncResult : IAsyncResult
        {
            private readonly ManualResetEvent waitHandle = new ManualResetEvent(false);

            public SessionAsyncResult(object asyncState)
            {
                AsyncState = asyncState;
            }

            public object Value;
            public Exception Error;

            public object AsyncState { get; private set; }

            public WaitHandle AsyncWaitHandle
            {
                get { return waitHandle; }
            }

            public bool CompletedSynchronously
            {
                get { return true; }
            }

            public bool IsCompleted { get; private set; }

            public void Complete()
            {
                IsCompleted = true;
                waitHandle.Set();
            }
        }
    }

    public class AvailableNetworkSession
    {
        internal AvailableNetworkSession(NetworkSession session, int localGamers)
        {
            Session = session;
            LocalGamers = localGamers;
        }

        internal NetworkSession Session { get; private set; }

        internal int LocalGamers { get; private set; }

        public string HostGamertag
        {
            get { return Session.HostGamertag; }
        }
    }

    public class AvailableNetworkSessionCollection : IEnumerable<AvailableNetworkSession>, IDisposable
    {
        private readonly List<AvailableNetworkSession> sessions;

        internal AvailableNetworkSessionCollection(List<AvailableNetworkSession> sessions)
        {
            this.sessions = sessions;
        }

        public int Count
        {
            get { return sessions.Count; }
        }

        public AvailableNetworkSession this[int index]
        {
            get { return sessions[index]; }
        }

        public IEnumerator<AvailableNetworkSession> GetEnumerator()
        {
            return sessions.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// This only empties the list; the sessions that were found stay open and can still be
        /// joined.
        /// </summary>
        public void Dispose()
        {
            sessions.Clear();
        }
    }
}
