// The start (not Android API): `dotnet run --project stubs/AndroidHost [-- DATA_FOLDER]` starts YouDoodle on the Android stand-in and reads one command a line from standard input, printing what the app shows.
using System;
using System.IO;

namespace AndroidHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "youdoodle-device");
            var device = new Device(data);
            Console.WriteLine("YouDoodle on the Android stand-in; data folder " + AndroidStub.Host.DataPath);
            Console.WriteLine(Device.Help);
            Console.Write(device.Start());
            string line;
            while (!device.Quit && (line = Console.ReadLine()) != null)
            {
                Console.Write(device.Run(line));
            }
            if (!device.Quit) { Console.Write(device.Run("quit")); }
            return AndroidStub.Host.Crashes.Count == 0 ? 0 : 1;
        }
    }
}
