// Stand-in for the engine's device queries (SystemInfo, DeviceType, Network.player, Profiling.Profiler): answered from this machine.
using System;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Answers device, memory and network queries from the host through .NET instead of the engine.
    /// The graphics figures are fixed values for a device with no GPU, and every Profiler figure
    /// comes from the managed heap.
    /// </summary>
    public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }

    /// <summary>The host is a desktop with no graphics device (the engine's null device when run without graphics).</summary>
    public static class SystemInfo
    {
        static string s_Id;

        public static string deviceUniqueIdentifier => s_Id ??= Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToLowerInvariant();
        public static string deviceName => Environment.MachineName;
        public static string deviceModel => ReadLine("/sys/devices/virtual/dmi/id/product_name") ?? "PC";
        public static DeviceType deviceType => DeviceType.Desktop;
        public static string operatingSystem => RuntimeInformation.OSDescription;
        public static string processorType => ReadCpuModel() ?? RuntimeInformation.ProcessArchitecture.ToString();
        public static int processorCount => Environment.ProcessorCount;
        /// <summary>
        /// The engine reports physical memory in megabytes. Here the value is the memory the GC may
        /// use, shifted right by 20 to get megabytes, and a container or GC heap limit can make it
        /// smaller than the machine's RAM.
        /// </summary>
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20);
        public static int graphicsMemorySize => 0;
        public static string graphicsDeviceName => "Null Device";
        public static string graphicsDeviceVersion => "NULL 1.0 [1.0]";
        public static int maxTextureSize => 16384;

        static string ReadLine(string path)
        {
            try { return File.Exists(path) ? File.ReadAllText(path).Trim() : null; }
            catch (IOException) { return null; }
            catch (UnauthorizedAccessException) { return null; }
        }

        static string ReadCpuModel()
        {
            var line = ReadLine("/proc/cpuinfo")?.Split('\n').FirstOrDefault(l => l.StartsWith("model name"));
            return line?.Substring(line.IndexOf(':') + 1).Trim();
        }
    }

    public struct NetworkPlayer
    {
        public string ipAddress { get; internal set; }
    }

    public static class Network
    {
        /// <summary>This machine's first IPv4 address that is up and not loopback (else 127.0.0.1).</summary>
        public static NetworkPlayer player
        {
            get
            {
                var address = NetworkInterface.GetAllNetworkInterfaces()
                    .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                    .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                    .Select(a => a.Address)
                    .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
                return new NetworkPlayer { ipAddress = address?.ToString() ?? "127.0.0.1" };
            }
        }
    }
}

namespace UnityEngine.Profiling
{
    /// <summary>Memory figures from the .NET runtime: the managed heap stands for both the engine's and the script heap.</summary>
    public static class Profiler
    {
        public static long GetTotalReservedMemory() => GC.GetGCMemoryInfo().HeapSizeBytes;
        public static long GetTotalAllocatedMemory() => GC.GetTotalMemory(false);
        public static long GetTotalUnusedReservedMemory() => Math.Max(0, GetTotalReservedMemory() - GetTotalAllocatedMemory());
        public static long GetMonoHeapSize() => GC.GetGCMemoryInfo().HeapSizeBytes;
        public static long GetMonoUsedSize() => GC.GetTotalMemory(false);
        public static long usedHeapSize => GC.GetTotalMemory(false);
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
}
