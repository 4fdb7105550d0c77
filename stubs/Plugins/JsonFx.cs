// Stand-in for the JsonFx reader (Pathfinding.Serialization.JsonFx.JsonReader) that JsonParser
// uses: Newtonsoft.Json does the parsing into the type's public fields; after a failure
// GetParsingIndex() and getLastString() tell where the reader was and the last token it read.
using System;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pathfinding.Serialization.JsonFx
{
    public class JsonReader
    {
        private string text;
        private int start;
        private TokenReader reader;

        public JsonReader(string input)
        {
            text = input;
        }

        public object Deserialize(int start, Type type)
        {
            this.start = start;
            reader = new TokenReader(new StringReader(text.Substring(start)));
            reader.DateParseHandling = DateParseHandling.None;
            return JToken.ReadFrom(reader).ToObject(type);
        }

        // Index in the input of the character after the last one read.
        public int GetParsingIndex()
        {
            if (reader == null)
                return 0;
            int index = start;
            for (int line = 1; line < reader.LineNumber; line++)
                index = text.IndexOf('\n', index) + 1;
            return index + reader.LinePosition;
        }

        public string getLastString()
        {
            return reader == null ? string.Empty : reader.last;
        }

        private class TokenReader : JsonTextReader
        {
            public string last = string.Empty;

            public TokenReader(TextReader input) : base(input) { }

            public override bool Read()
            {
                bool read = base.Read();
                if (Value != null)
                    last = Convert.ToString(Value, CultureInfo.InvariantCulture);
                return read;
            }
        }
    }
}
