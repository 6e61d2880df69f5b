// Stand-in for UnityEngine.Application, RuntimePlatform, SystemInfo and its enums (Unity engine app and
// device info): the game runs as its Android build; OpenURL prints and records the address;
// CaptureScreenshot writes a blank PNG of the screen's size; SystemInfo describes the real machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11
    }

    public static class Application
    {
        /// <summary>Stand-in API: every address OpenURL was given, in order.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();

        /// <summary>
        /// Fixed at Android; Unity reports the platform the player actually runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// Only records and prints the address; Unity opens it on the device.
        /// </summary>
        public static void OpenURL(string url)
        {
            OpenedUrls.Add(url);
            Console.WriteLine("[url] " + url);
        }

        // Writes a blank (black) PNG as large as the screen; a relative path is taken from the current
        // directory; the folder is created if needed.
        public static void CaptureScreenshot(string filename)
        {
            string folder = Path.GetDirectoryName(Path.GetFullPath(filename));
            if (!string.IsNullOrEmpty(folder)) Directory.CreateDirectory(folder);
            // Writes at once; Unity saves the rendered frame after rendering ends, and on mobile
            // platforms puts a relative path under the persistent data path.
            File.WriteAllBytes(filename, BlankPng(Screen.width, Screen.height));
        }

        internal static void Reset()
        {
            OpenedUrls.Clear();
            targetFrameRate = -1;
        }

        private static byte[] BlankPng(int width, int height)
        {
            MemoryStream raw = new MemoryStream();
            using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Fastest, true))
            {
                byte[] row = new byte[1 + width * 3];
                for (int y = 0; y < height; y++) z.Write(row, 0, row.Length);
            }
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] header = new byte[13];
            WriteBigEndian(header, 0, (uint)width);
            WriteBigEndian(header, 4, (uint)height);
            header[8] = 8;  // bit depth
            header[9] = 2;  // colour type RGB
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", raw.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void WriteChunk(Stream s, string type, byte[] data)
        {
            byte[] buffer = new byte[4];
            WriteBigEndian(buffer, 0, (uint)data.Length);
            s.Write(buffer, 0, 4);
            byte[] typeAndData = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++) typeAndData[i] = (byte)type[i];
            Array.Copy(data, 0, typeAndData, 4, data.Length);
            s.Write(typeAndData, 0, typeAndData.Length);
            WriteBigEndian(buffer, 0, Crc32(typeAndData));
            s.Write(buffer, 0, 4);
        }

        private static void WriteBigEndian(byte[] b, int offset, uint v)
        {
            b[offset] = (byte)(v >> 24);
            b[offset + 1] = (byte)(v >> 16);
            b[offset + 2] = (byte)(v >> 8);
            b[offset + 3] = (byte)v;
        }

        private static uint Crc32(byte[] data)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
            }
            return crc ^ 0xFFFFFFFFu;
        }
    }

    public enum OperatingSystemFamily
    {
        Other = 0,
        MacOSX = 1,
        Windows = 2,
        Linux = 3
    }

    public enum DeviceType
    {
        Desktop = 3
    }

    public static class SystemInfo
    {
        public static string operatingSystem => RuntimeInformation.OSDescription;

        public static OperatingSystemFamily operatingSystemFamily =>
            OperatingSystem.IsWindows() ? OperatingSystemFamily.Windows
            : OperatingSystem.IsMacOS() ? OperatingSystemFamily.MacOSX
            : OperatingSystem.IsLinux() ? OperatingSystemFamily.Linux
            : OperatingSystemFamily.Other;

        /// <summary>
        /// Fixed at Desktop even though platform reads Android; Unity reports the device's kind,
        /// Handheld on a phone.
        /// </summary>
        public static DeviceType deviceType => DeviceType.Desktop;

        public static string deviceModel => Environment.MachineName + " (" + RuntimeInformation.OSArchitecture + ")";
    }
}
