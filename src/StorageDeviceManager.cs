/*
 * Asks the storage device selector for the device that the game saves to, and keeps it.
 */
using System;
using Microsoft.Xna.Framework.Storage;

namespace MahjongMoves
{
    public class StorageDeviceManager
    {
        /// <summary>
        /// Null until a selection has finished.
        /// </summary>
        public StorageDevice Device { get; private set; }

        public void PromptForDevice()
        {
            StorageDevice.BeginShowSelector(WorldRules.controllingPlayer, SelectorFinished, null);
        }

        void SelectorFinished(IAsyncResult result)
        {
            Device = StorageDevice.EndShowSelector(result);
        }
    }
}
