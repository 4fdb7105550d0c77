// Stand-in for the Unity engine (UnityEngine.SystemInfo, DeviceType, Profiler): this machine's
// figures from the runtime, and the memory figures from the garbage collector. There is no graphics
// device, so its figures are those of none.
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public enum DeviceType
    {
        Unknown,
        Handheld,
        Console,
        Desktop
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return RuntimeInformation.OSArchitecture + " " + RuntimeInformation.OSDescription; } }
        public static string deviceName { get { return Environment.MachineName; } }
        /// <summary>
        /// This is fixed at Desktop whatever the machine; Unity reports Handheld on phones and
        /// tablets.
        /// </summary>
        public static DeviceType deviceType { get { return DeviceType.Desktop; } }

        public static string deviceUniqueIdentifier
        {
            // The identifier comes from the machine name alone, so two machines with the same name
            // share it; Unity derives it from hardware identifiers.
            get { return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant(); }
        }

        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static string processorType { get { return RuntimeInformation.ProcessArchitecture.ToString(); } }
        /// <summary>
        /// The collector's available-memory figure is shifted right by 20 bits to give megabytes
        /// (16 GiB gives 16384), and a memory limit on the process lowers it; Unity reports the
        /// machine's physical memory.
        /// </summary>
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20); } }

        public static int graphicsDeviceID { get { return 0; } }
        public static string graphicsDeviceName { get { return "Null Device"; } }
        public static string graphicsDeviceVendor { get { return ""; } }
        public static int graphicsDeviceVendorID { get { return 0; } }
        public static string graphicsDeviceVersion { get { return "NULL 1.0"; } }
        public static int graphicsMemorySize { get { return 0; } }
        public static int graphicsPixelFillrate { get { return -1; } }
        public static int graphicsShaderLevel { get { return 0; } }
        public static int maxTextureSize { get { return 0; } }
        public static int npotSupport { get { return 0; } }
        public static int supportedRenderTargetCount { get { return 0; } }
        public static bool supports3DTextures { get { return false; } }
        public static bool supportsComputeShaders { get { return false; } }
        public static bool supportsImageEffects { get { return false; } }
        public static bool supportsInstancing { get { return false; } }
        public static bool supportsRenderTextures { get { return false; } }
        public static bool supportsRenderToCubemap { get { return false; } }
        public static bool supportsShadows { get { return false; } }
        public static bool supportsSparseTextures { get { return false; } }
        public static bool supportsStencil { get { return false; } }
        public static bool supportsVertexPrograms { get { return false; } }
        public static bool supportsVibration { get { return false; } }
    }

    // Before the first collection the collector reports no heap yet, so at least what is in use.
    public static class Profiler
    {
        /// <summary>
        /// These figures cover only the managed heap, capped at uint.MaxValue by U, while Unity's
        /// totals include the engine's native memory.
        /// </summary>
        public static uint GetTotalAllocatedMemory() { return U(GC.GetTotalMemory(false)); }
        public static uint GetTotalReservedMemory() { return U(Reserved(GC.GetTotalMemory(false))); }
        public static uint GetMonoHeapSize() { long used = GC.GetTotalMemory(false); return U(Math.Max(GC.GetGCMemoryInfo().HeapSizeBytes, used)); }
        public static uint GetMonoUsedSize() { return U(GC.GetTotalMemory(false)); }

        public static uint GetTotalUnusedReservedMemory()
        {
            long used = GC.GetTotalMemory(false);
            return U(Reserved(used) - used);
        }

        static long Reserved(long used) { return Math.Max(GC.GetGCMemoryInfo().TotalCommittedBytes, used); }
        static uint U(long bytes) { return (uint)Math.Min(bytes, uint.MaxValue); }
    }
}
