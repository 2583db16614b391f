/*
 * Stand-in for XNA's Microsoft.Xna.Framework.GamerServices (sign-in, presence, privileges and the
 * Guide), which MonoGame does not have. A sign-in and marketplace service is not rebuilt here:
 * nobody is ever signed in, the Guide is never visible, and the game always runs as the unpaid
 * trial (Guide.IsTrialMode is always true).
 */
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum GamerPresenceMode
    {
        None,
        ConfiguringSettings,
    }

    public class GamerPresence
    {
        public GamerPresenceMode PresenceMode { get; set; }
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent { get { return false; } }
    }

    /// <summary>
    /// The gamers signed in on this machine: always none.
    /// </summary>
    public class SignedInGamerCollection : IEnumerable<SignedInGamer>
    {
        List<SignedInGamer> gamers = new List<SignedInGamer>();

        public int Count { get { return gamers.Count; } }

        /// <summary>
        /// Null for a player who is not signed in.
        /// </summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get { return gamers.Find(g => g.PlayerIndex == index); }
        }

        public IEnumerator<SignedInGamer> GetEnumerator() { return gamers.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public abstract class Gamer
    {
        public static SignedInGamerCollection SignedInGamers { get; } = new SignedInGamerCollection();

        public string Gamertag { get; protected set; }
    }

    public class SignedInGamer : Gamer
    {
        public PlayerIndex PlayerIndex { get; private set; }
        public bool IsSignedInToLive { get { return false; } }
        public GamerPresence Presence { get; } = new GamerPresence();
        public GamerPrivileges Privileges { get; } = new GamerPrivileges();
    }

    public static class Guide
    {
        /// <summary>
        /// The game is never bought here: it always runs as the trial.
        /// </summary>
        public static bool IsTrialMode { get { return true; } }

        public static bool IsVisible { get { return false; } }

        /// <summary>
        /// There is no marketplace to show.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
        }
    }
}
