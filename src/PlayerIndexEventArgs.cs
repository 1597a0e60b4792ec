using System;
using Microsoft.Xna.Framework;

namespace NorveTia
{
    /// <summary>
    /// Event arguments that carry the pad which accepted a menu entry.
    /// </summary>
    class PlayerIndexEventArgs : EventArgs
    {
        PlayerIndex playerIndex;

        public PlayerIndexEventArgs(PlayerIndex playerIndex)
        {
            this.playerIndex = playerIndex;
        }

        public PlayerIndex PlayerIndex
        {
            get { return playerIndex; }
        }
    }
}
