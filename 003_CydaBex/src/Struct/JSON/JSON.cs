using System;
using Newtonsoft.Json;

namespace CydaBex.Struct.JSON
{
    /// <summary>
    /// Encodes objects (dictionaries, collections, plain values) as JSON text.
    /// </summary>
    public static class JSON
    {
        /// <summary>
        /// Restituisce la rappresentazione JSON dell'oggetto.
        /// </summary>
        public static String Encode(object value)
        {
            return JsonConvert.SerializeObject(value);
        }
    }
}
