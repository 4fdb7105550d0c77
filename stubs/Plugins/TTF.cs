// Stand-in for the emoji font reader (Elnonia.EmojiAssist.TTF) that AndroidEmoji uses: reads an
// OpenType/TrueType file's table directory, maxp glyph count, cmap (formats 4 and 12) and the
// sbix colour bitmaps, all big-endian.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Elnonia.EmojiAssist.TTF
{
    public struct CodePoint
    {
        public int value;

        public CodePoint(int value)
        {
            this.value = value;
        }
    }

    public class Glyph
    {
    }

    // Big-endian reading over the whole font file.
    public class FontReader : BinaryReader
    {
        public FontReader(byte[] data) : base(new MemoryStream(data)) { }

        public long Position
        {
            get { return BaseStream.Position; }
            set { BaseStream.Position = value; }
        }

        public override short ReadInt16() { return BinaryPrimitives.ReadInt16BigEndian(ReadBytes(2)); }
        public override ushort ReadUInt16() { return BinaryPrimitives.ReadUInt16BigEndian(ReadBytes(2)); }
        public override uint ReadUInt32() { return BinaryPrimitives.ReadUInt32BigEndian(ReadBytes(4)); }
        public string ReadTag() { return Encoding.ASCII.GetString(ReadBytes(4)); }
    }

    // The cmap: a Unicode subtable of format 12 is preferred, else one of format 4.
    public class CharacterMap
    {
        private FontReader reader;
        private long offset;
        private int format;

        public CharacterMap(FontReader reader, long cmapOffset)
        {
            this.reader = reader;
            reader.Position = cmapOffset + 2;
            int count = reader.ReadUInt16();
            for (int i = 0; i < count; i++)
            {
                reader.Position = cmapOffset + 4 + i * 8;
                int platform = reader.ReadUInt16();
                int encoding = reader.ReadUInt16();
                long subtable = cmapOffset + reader.ReadUInt32();
                reader.Position = subtable;
                int subFormat = reader.ReadUInt16();
                bool unicode = platform == 0 || (platform == 3 && (encoding == 1 || encoding == 10));
                if (unicode && (subFormat == 12 || (subFormat == 4 && format != 12)))
                {
                    format = subFormat;
                    offset = subtable;
                }
            }
        }

        // Glyph index of a code point; 0 (the missing glyph) when the font has none.
        public int Lookup(CodePoint codePoint)
        {
            long c = codePoint.value;
            if (format == 12)
            {
                reader.Position = offset + 12;
                uint groups = reader.ReadUInt32();
                for (uint i = 0; i < groups; i++)
                {
                    uint first = reader.ReadUInt32();
                    uint last = reader.ReadUInt32();
                    uint glyph = reader.ReadUInt32();
                    if (c >= first && c <= last)
                        return (int)(glyph + c - first);
                }
            }
            else if (format == 4 && c <= 0xFFFF)
            {
                reader.Position = offset + 6;
                int segments = reader.ReadUInt16() / 2;
                long ends = offset + 14;
                long starts = ends + segments * 2 + 2;
                long deltas = starts + segments * 2;
                long ranges = deltas + segments * 2;
                for (int i = 0; i < segments; i++)
                {
                    reader.Position = ends + i * 2;
                    if (reader.ReadUInt16() < c)
                        continue;
                    reader.Position = starts + i * 2;
                    int first = reader.ReadUInt16();
                    if (c < first)
                        return 0;
                    reader.Position = deltas + i * 2;
                    int delta = reader.ReadInt16();
                    reader.Position = ranges + i * 2;
                    int range = reader.ReadUInt16();
                    if (range == 0)
                        return (int)((c + delta) & 0xFFFF);
                    reader.Position = ranges + i * 2 + range + (c - first) * 2;
                    int glyph = reader.ReadUInt16();
                    return glyph == 0 ? 0 : (glyph + delta) & 0xFFFF;
                }
            }
            return 0;
        }
    }

    // The sbix table: bitmap strikes, each with a data record per glyph.
    public class SbixTable
    {
        private long offset;

        public SbixTable(long offset)
        {
            this.offset = offset;
        }

        // The image bytes (PNG in emoji fonts) of a glyph: from the strike with the most pixels per
        // em when best is set, else from the first strike that holds the glyph; empty when none does.
        // A "dupe" record stands for the glyph it names.
        public byte[] GetBytes(FontReader reader, int glyphIndex, bool best)
        {
            byte[] found = new byte[0];
            int foundPpem = -1;
            reader.Position = offset + 4;
            uint strikes = reader.ReadUInt32();
            for (uint s = 0; s < strikes; s++)
            {
                reader.Position = offset + 8 + s * 4;
                long strike = offset + reader.ReadUInt32();
                reader.Position = strike;
                int ppem = reader.ReadUInt16();
                reader.Position = strike + 4 + glyphIndex * 4L;
                uint start = reader.ReadUInt32();
                uint end = reader.ReadUInt32();
                if (end <= start + 8 || ppem <= foundPpem)
                    continue;
                reader.Position = strike + start + 4;
                string type = reader.ReadTag();
                byte[] data = reader.ReadBytes((int)(end - start - 8));
                if (type == "dupe")
                    return GetBytes(reader, BinaryPrimitives.ReadUInt16BigEndian(data), best);
                found = data;
                foundPpem = ppem;
                if (!best)
                    break;
            }
            return found;
        }
    }

    public class TTFFont
    {
        public CharacterMap charMap { get; private set; }
        public Glyph[] glyphs { get; private set; }
        public SbixTable sbix { get; private set; }
        public FontReader reader { get; private set; }

        // Setting: the folder that stands for the device's root, under which a device path is read.
        public static string DeviceRoot = string.Empty;

        // Null when the file cannot be read or lacks a cmap, maxp or sbix table.
        public static TTFFont Read(string path)
        {
            try
            {
                FontReader reader = new FontReader(File.ReadAllBytes(DeviceRoot + path));
                reader.Position = 4;
                int numTables = reader.ReadUInt16();
                Dictionary<string, long> tables = new Dictionary<string, long>();
                for (int i = 0; i < numTables; i++)
                {
                    reader.Position = 12 + i * 16;
                    string tag = reader.ReadTag();
                    reader.ReadUInt32();
                    tables[tag] = reader.ReadUInt32();
                }
                reader.Position = tables["maxp"] + 4;
                TTFFont font = new TTFFont();
                font.reader = reader;
                font.glyphs = new Glyph[reader.ReadUInt16()];
                for (int i = 0; i < font.glyphs.Length; i++)
                    font.glyphs[i] = new Glyph();
                font.charMap = new CharacterMap(reader, tables["cmap"]);
                font.sbix = new SbixTable(tables["sbix"]);
                return font;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
