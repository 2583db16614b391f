#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace MahjongMoves
{
    /**
     * @class StorageDeviceEventArgs 
     * @brief Storage Device handling class -- Windows and siginificant others.
    */
    public class StorageDeviceEventArgs : EventArgs
    {
        #region Properties

        /// <summary>
        /// Encapsulates a StorageDeviceSelectorEventResponse enumeration value.
        /// </summary>
        public StorageDeviceSelectorEventResponse EventResponse { get; set; }

        #endregion
    }
}
