// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.GamerServices): a do-nothing component and a
// Guide whose storage selector picks the one device at once.
using System;
using System.IO;
using System.Threading;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }

    public static class Guide
    {
        sealed class SelectorResult : IAsyncResult
        {
            public SelectorResult(object state, StorageDevice device)
            {
                AsyncState = state;
                Device = device;
            }

            public StorageDevice Device { get; private set; }
            public object AsyncState { get; private set; }
            public WaitHandle AsyncWaitHandle { get { return new ManualResetEvent(true); } }
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }
        }

        public static bool IsVisible
        {
            get { return false; }
        }

        /// <summary>
        /// Picks the device (the SavedGames folder, created now) and calls back at once with a
        /// completed result.
        /// </summary>
        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            string folder = Path.GetFullPath("SavedGames");
            Directory.CreateDirectory(folder);
            SelectorResult result = new SelectorResult(state, new StorageDevice(folder));
            if (callback != null)
            {
                callback(result);
            }
            return result;
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return ((SelectorResult)result).Device;
        }
    }
}
