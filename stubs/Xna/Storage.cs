// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Storage): the storage device is the folder
// "SavedGames" in the working directory; it counts as connected while that folder exists.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        readonly string folder;

        internal StorageDevice(string folder)
        {
            this.folder = folder;
        }

        public bool IsConnected
        {
            get { return Directory.Exists(folder); }
        }

        /// <summary>The title's subfolder of the device, created if needed.</summary>
        public StorageContainer OpenContainer(string titleName)
        {
            string path = System.IO.Path.Combine(folder, titleName);
            Directory.CreateDirectory(path);
            return new StorageContainer(path);
        }
    }

    public class StorageContainer : IDisposable
    {
        internal StorageContainer(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }

        public void Dispose()
        {
        }
    }
}
