#region Using Directives
using System;
using Microsoft.Xna.Framework;
#endregion

namespace MahjongMoves
{
    /**
     * @class StorageDevicePromptEventArgs
     * @brief Storage Device handling class -- Windows and siginificant others.
    */
    public class StorageDevicePromptEventArgs : EventArgs
    {
        #region Properties

        /// <summary>
        /// PromptForDevice
        /// </summary>
        public bool PromptForDevice { get; set; }

        #endregion
    }
}
