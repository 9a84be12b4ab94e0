// Stand-in for EasyStorage, the save-device library, which no package registry serves. The one
// device there is is the disk: each container is a folder under the local application data folder
// (XDG_DATA_HOME on Linux), in a folder named after the game's assembly, and each file a file in it.
using System;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework;

namespace EasyStorage
{
    /// <summary>
    /// Reads or writes the open file.
    /// </summary>
    public delegate void FileAction(Stream stream);

    public interface IAsyncSaveDevice
    {
        bool IsReady { get; }
        bool FileExists(string containerName, string fileName);
        void Load(string containerName, string fileName, FileAction loadAction);
        void SaveAsync(string containerName, string fileName, FileAction saveAction);
    }

    public enum SaveDeviceEventResponse
    {
        Force
    }

    public class SaveDeviceEventArgs : EventArgs
    {
        public SaveDeviceEventResponse Response { get; set; }
    }

    public abstract class SaveDevice : GameComponent, IAsyncSaveDevice
    {
        string rootFolder;
        bool promptPending;

        protected SaveDevice()
            : base(null)
        {
        }

        public event EventHandler DeviceSelected;
        public event EventHandler<SaveDeviceEventArgs> DeviceSelectorCanceled;
        public event EventHandler<SaveDeviceEventArgs> DeviceDisconnected;

        public bool IsReady
        {
            get { return rootFolder != null; }
        }

        /// <summary>
        /// The device is picked on the next Update.
        /// </summary>
        public void PromptForDevice()
        {
            promptPending = true;
        }

        public override void Update(GameTime gameTime)
        {
            if (promptPending)
            {
                promptPending = false;
                // The disk never goes away and is never refused, so the selector is neither
                // cancelled nor disconnected.
                rootFolder = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    Assembly.GetExecutingAssembly().GetName().Name);
                if (DeviceSelected != null)
                    DeviceSelected(this, EventArgs.Empty);
            }
        }

        public bool FileExists(string containerName, string fileName)
        {
            return File.Exists(Path.Combine(rootFolder, containerName, fileName));
        }

        public void Load(string containerName, string fileName, FileAction loadAction)
        {
            using (Stream stream = File.OpenRead(Path.Combine(rootFolder, containerName, fileName)))
                loadAction(stream);
        }

        /// <summary>
        /// Writes at once; the file is whole when this returns.
        /// </summary>
        public void SaveAsync(string containerName, string fileName, FileAction saveAction)
        {
            string folder = Path.Combine(rootFolder, containerName);
            Directory.CreateDirectory(folder);
            using (Stream stream = File.Create(Path.Combine(folder, fileName)))
                saveAction(stream);
        }
    }

    /// <summary>
    /// One device shared by every player.
    /// </summary>
    public class SharedSaveDevice : SaveDevice
    {
    }
}
