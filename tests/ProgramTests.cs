/*
 * Runs the converter's entry point in-process on files in a fresh temp folder and checks what it
 * prints and writes. xUnit builds a new instance per test, so each test gets its own folder, which
 * Dispose deletes.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace dds_dxt_mi1.Tests
{
    public class ProgramTests : IDisposable
    {
        readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "DdsDxt" + Guid.NewGuid())).FullName;

        string In(string name) => Path.Combine(folder, name);

        static string Run(string path)
        {
            var output = new StringWriter();
            Console.SetOut(output);
            // The path array is wrapped in an object array so that Main receives it as its single
            // string[] argument.
            Assembly.Load("dds-dxt-mi1").EntryPoint.Invoke(null, new object[] { new[] { path } });
            return output.ToString();
        }

        public void Dispose() => Directory.Delete(folder, true);

        [Fact]
        public void WritesHeaderAndDataUnderLowerCaseName()
        {
            var dds = new byte[128 + 16]; // two DXT1 blocks, 8 wide and 4 high
            "DDS "u8.CopyTo(dds);
            "DXT1"u8.CopyTo(dds.AsSpan(84));
            // In the DDS header, height is at offset 12 and width at offset 16.
            dds[12] = 4;
            dds[16] = 8;
            for (int i = 128; i < dds.Length; i++) dds[i] = (byte)i;
            File.WriteAllBytes(In("Chunk.DDS"), dds);

            Run(In("Chunk.DDS"));
            // The expected output is a four-byte prefix, then width 8 and height 4 as
            // little-endian 32-bit values, then the 16 block bytes unchanged.
            byte[] header = { 0x44, 0x58, 0x54, 0x31, 8, 0, 0, 0, 4, 0, 0, 0 };
            Assert.Equal(header.Concat(dds.Skip(128)), File.ReadAllBytes(In("chunk.dxt")));
        }

        [Fact]
        public void RejectsFileWithoutDdsHeader()
        {
            // All 256 bytes are zero, so the magic check fails.
            File.WriteAllBytes(In("bad.dds"), new byte[256]);

            Assert.Contains("Incorrect header", Run(In("bad.dds")));
            Assert.False(File.Exists(In("bad.dxt")));
        }

        [Fact]
        public void ReportsMissingFile()
        {
            Assert.Contains("Cannot open file.", Run(In("missing.dds")));
        }
    }
}
