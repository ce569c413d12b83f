// Stand-in for Microsoft.Xna.Framework.GamerServices, Xbox LIVE's sign-in and store services,
// which this machine does not have. Only the members that the game calls are here.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// The component that kept LIVE's services running; here there is nothing to pump.
    /// </summary>
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game)
        {
        }
    }

    /// <summary>
    /// The system guide and the store.
    /// </summary>
    public static class Guide
    {
        /// <summary>
        /// No guide overlay exists here.
        /// </summary>
        public static bool IsVisible
        {
            get { return false; }
        }

        /// <summary>
        /// The store answers unpaid, so the game starts in trial mode; only a test's own call
        /// may change it.
        /// </summary>
        public static bool IsTrialMode { get; set; } = true;

        /// <summary>
        /// Nothing is ever sold here, so the trial mode stays as it is.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
            Console.WriteLine("Marketplace asked for by player " + player + ": nothing is sold here.");
        }

        /// <summary>
        /// Signs a LIVE profile in on the first pad; a second call changes nothing.
        /// </summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
            {
                if (gamer.PlayerIndex == PlayerIndex.One)
                {
                    return;
                }
            }
            Gamer.SignedInGamers.Add(new SignedInGamer("Player1", PlayerIndex.One, true));
        }
    }

    public class Gamer
    {
        /// <summary>
        /// The gamers signed in on this machine; none at start.
        /// </summary>
        public static List<SignedInGamer> SignedInGamers { get; } = new List<SignedInGamer>();

        public string Gamertag { get; private set; }

        protected Gamer(string gamertag)
        {
            Gamertag = gamertag;
        }
    }

    public class SignedInGamer : Gamer
    {
        public PlayerIndex PlayerIndex { get; private set; }

        public bool IsSignedInToLive { get; private set; }

        internal SignedInGamer(string gamertag, PlayerIndex playerIndex, bool isSignedInToLive) : base(gamertag)
        {
            PlayerIndex = playerIndex;
            IsSignedInToLive = isSignedInToLive;
        }
    }
}
