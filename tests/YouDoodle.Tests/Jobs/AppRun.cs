using System;
using System.IO;
using AndroidHost;

namespace YouDoodle.Tests.Jobs
{
    /// <summary>Starts YouDoodle through the host in a fresh data folder, as a user would, and runs commands on it.</summary>
    public sealed class AppRun
    {
        public readonly string DataFolder = Path.Combine(Path.GetTempPath(), "youdoodle-test-" + Guid.NewGuid().ToString("N"));
        public readonly Device Device;
        public readonly string StartOutput;

        public AppRun(string dataFolder = null)
        {
            if (dataFolder != null)
            {
                DataFolder = dataFolder;
            }
            Device = new Device(DataFolder);
            StartOutput = Device.Start();
        }

        /// <summary>Runs each command line in turn; returns all the app showed.</summary>
        public string Run(params string[] commands)
        {
            string text = string.Empty;
            foreach (string command in commands)
            {
                text += Device.Run(command);
            }
            return text;
        }
    }
}
