/*
 * Wraps an already-encoded JSON string and writes it unchanged to a StringWriter through
 * IJSONEncoder.
 */
using System;
using System.IO;

namespace CydaBex.Struct.JSON
{
    class JSONGenericObject : IJSONEncoder
    {
        protected String json;

        public JSONGenericObject(String json)
        {
            this.json = json;
        }

        public void WriteJSON(StringWriter writer)
        {
            writer.Write(json);
        }
    }
}
