// Stand-in for the editor's AssetImporter and TextureImporter: the import settings object of an asset file, here for images only.
using System;
using System.IO;
using Object = UnityEngine.Object;

namespace UnityEditor
{
    public class AssetImporter : Object
    {
        public string assetPath { get; internal set; }

        /// <summary>A TextureImporter for an existing .png, .jpg or .jpeg file; null for anything else.</summary>
        public static AssetImporter GetAtPath(string path)
        {
            string extension = Path.GetExtension(path ?? "").ToLowerInvariant();
            if ((extension == ".png" || extension == ".jpg" || extension == ".jpeg") && File.Exists(path))
                return new TextureImporter { assetPath = path, name = Path.GetFileNameWithoutExtension(path) };
            return null;
        }
    }

    public class TextureImporter : AssetImporter
    {
        /// <summary>
        /// Reads the size from the image file itself: a PNG's IHDR (big-endian ints at byte 16 and 20) or a JPEG's first
        /// SOF0..SOF3 frame header; any other content throws InvalidDataException.
        /// </summary>
        public void GetSourceTextureWidthAndHeight(out int width, out int height)
        {
            byte[] data = File.ReadAllBytes(assetPath);
            byte[] png = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
            if (data.Length >= 24 && data.AsSpan(0, 8).SequenceEqual(png))
            {
                width = BigEndian(data, 16, 4);
                height = BigEndian(data, 20, 4);
                return;
            }
            if (data.Length >= 4 && data[0] == 0xFF && data[1] == 0xD8)
            {
                int i = 2;
                while (i + 3 < data.Length && data[i] == 0xFF)
                {
                    byte marker = data[i + 1];
                    if (marker == 0xFF)
                    {
                        i++;
                        continue;
                    }
                    if (marker >= 0xC0 && marker <= 0xC3 && i + 8 < data.Length)
                    {
                        height = BigEndian(data, i + 5, 2);
                        width = BigEndian(data, i + 7, 2);
                        return;
                    }
                    if (marker == 0xDA || marker == 0xD9)
                        break;
                    bool standalone = marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7);
                    i += standalone ? 2 : 2 + BigEndian(data, i + 2, 2);
                }
            }
            throw new InvalidDataException("Cannot read the image size of " + assetPath + ": not a PNG or a JPEG with a SOF0..SOF3 frame header.");
        }

        private static int BigEndian(byte[] data, int offset, int count)
        {
            int value = 0;
            for (int i = 0; i < count; i++)
                value = (value << 8) | data[offset + i];
            return value;
        }
    }
}
