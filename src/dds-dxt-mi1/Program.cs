/*
 * Converts a DDS file into a smaller file: a 12-byte header followed by every byte after the
 * 128-byte DDS header. The input path comes from the first argument, or a default name when none
 * is given. After the four magic bytes are checked, the header is built from input bytes 84–87,
 * then 16–19, then 12–15. The output goes to the same directory, under the lowercased file name
 * with ".dds" replaced by ".dxt". A read or write IOException is printed rather than thrown.
 */
using System;
using System.IO;

namespace dds_dxt_mi1
{
    class Program
    {
        static void Main(string[] args)
        {
            Console.WriteLine("DDS to DXT1 conversion for Monkey Island 1 SE v0.1");

            string inputPath = @"layer0_chunk_0_0.dds";

            // drag and drop the file to this program's .exe, or specify in batch file
            if (args.Length>0)
            {
                inputPath = args[0];
            }
            Console.WriteLine("\nInput file:\t"+inputPath);

            byte[] inputData = null;
            try
            {
                // Only IOException is caught; on that path inputData stays null and the conversion
                // is skipped.
                inputData = File.ReadAllBytes(inputPath);
            }
            catch (IOException e)
            {
                Console.WriteLine(e.Message + "\nCannot open file.");
            }

            if (inputData != null)
            {
                Console.WriteLine("\t\tLoaded.");

                if ( inputData[0] != 0x44 // D
                     || inputData[1] != 0x44 // D
                     || inputData[2] != 0x53 // S
                     || inputData[3] != 0x20 // space
                   )
                {
                    Console.WriteLine("\t\tIncorrect header - exiting.");
                }
                else
                {
                    Console.WriteLine("\t\tHeader is OK.");

                    // Create DXT1 header for MI1

                    // read dds header:
                    // 84,85,86,87: DXT1 or DXT5
                    // 16,17,18,19: Height
                    // 12,13,14,15: Width

                    // Write DXT1 header:
                    byte[] outputData = new byte[12+(inputData.Length-128)];
                    // j is the write cursor; after the twelve header bytes it equals 12, the
                    // offset the copy loop adds.
                    int j = 0;
                    outputData[j++] = inputData[84];
                    outputData[j++] = inputData[85];
                    outputData[j++] = inputData[86];
                    outputData[j++] = inputData[87];

                    // The four-byte fields are copied unchanged, keeping the input's byte order,
                    // so height comes before width in the output.
                    outputData[j++] = inputData[16];
                    outputData[j++] = inputData[17];
                    outputData[j++] = inputData[18];
                    outputData[j++] = inputData[19];

                    outputData[j++] = inputData[12];
                    outputData[j++] = inputData[13];
                    outputData[j++] = inputData[14];
                    outputData[j++] = inputData[15];

                    // Append the DXT1 data (DDS data starts at position 128)
                    int count = inputData.Length-128;

                    // Example: a 128+8192-byte input gives count 8192 and an 8204-byte output.
                    for(int i=0; i<count; i++)
                    {
                        outputData[j+i] = inputData[128+i];
                    }

                    // Write the output file
                    string outputPath = Path.Combine(Path.GetDirectoryName(inputPath), Path.GetFileName(inputPath).ToLower());
                    // Replace acts on the whole path string, and it matches only lowercase ".dds".
                    outputPath = outputPath.Replace(".dds", ".dxt");

                    Console.WriteLine("\nOutput file:\t"+outputPath);
                    try
                    {
                        File.WriteAllBytes(outputPath, outputData);
                    }
                    catch (IOException e)
                    {
                        Console.WriteLine(e.Message + "\nCannot save file.");
                    }
                }
            }

            // Printed on every path, including a failed load or a bad header.
            Console.WriteLine("\nDone.");

        }

    }
}
