/*
 * Working replacement for XNA's Microsoft.Xna.Framework.Storage, which MonoGame does not have. The
 * device selector completes at once with the one device of this machine: a folder in the user's
 * data folder ($XDG_DATA_HOME, else ~/.local/share), MahjongMoves/SavedGames. A container is a
 * subfolder named after it, and its files are plain files.
 */
using System;
using System.IO;
using System.Threading;

namespace Microsoft.Xna.Framework.Storage
{
    /// <summary>
    /// An operation that has already finished when it is handed out.
    /// </summary>
    public class CompletedResult : IAsyncResult
    {
        public object Value { get; private set; }
        public object AsyncState { get; private set; }
        public WaitHandle AsyncWaitHandle { get; } = new ManualResetEvent(true);
        public bool CompletedSynchronously { get { return true; } }
        public bool IsCompleted { get { return true; } }

        public CompletedResult(object value, object state)
        {
            Value = value;
            AsyncState = state;
        }
    }

    public class StorageDevice
    {
        string folder;

        StorageDevice(string folder)
        {
            this.folder = folder;
        }

        public bool IsConnected { get { return true; } }

        public static IAsyncResult BeginShowSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData,
                Environment.SpecialFolderOption.DoNotVerify), "MahjongMoves", "SavedGames");
            IAsyncResult result = new CompletedResult(new StorageDevice(folder), state);
            if (callback != null)
                callback(result);
            return result;
        }

        public static StorageDevice EndShowSelector(IAsyncResult result)
        {
            return (StorageDevice)((CompletedResult)result).Value;
        }

        public IAsyncResult BeginOpenContainer(string displayName, AsyncCallback callback, object state)
        {
            string path = Path.Combine(folder, displayName);
            Directory.CreateDirectory(path);
            IAsyncResult result = new CompletedResult(new StorageContainer(path), state);
            if (callback != null)
                callback(result);
            return result;
        }

        public StorageContainer EndOpenContainer(IAsyncResult result)
        {
            return (StorageContainer)((CompletedResult)result).Value;
        }
    }

    public class StorageContainer : IDisposable
    {
        string folder;

        internal StorageContainer(string folder)
        {
            this.folder = folder;
        }

        public bool FileExists(string file)
        {
            return File.Exists(Path.Combine(folder, file));
        }

        public Stream OpenFile(string file, FileMode fileMode)
        {
            return File.Open(Path.Combine(folder, file), fileMode);
        }

        public void Dispose()
        {
        }
    }
}
