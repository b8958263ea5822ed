using System;
using System.Collections.Generic;
using System.Data;
using CydaBex.Operations.Category.Select;

namespace CydaBex.Struct.Translator
{
    /// <summary>
    /// Fornisce le frasi dell'interfaccia per lingua.
    /// </summary>
    public class Translator
    {
        /// <summary>
        /// Restituisce le frasi della lingua (chiave anlanph_key); quelle mancanti sono prese dalla lingua di default.
        /// </summary>
        public Dictionary<long, string> getAllPhraseByLanguage(long language_id)
        {
            Dictionary<long, string> phrases = new Dictionary<long, string>();

            foreach (DataRow dr in SelectOperations.getAllPhraseByLanguage(language_id).Rows)
            {
                phrases[Convert.ToInt64(dr["anlanph_key"])] = dr["anlanph_text"] is DBNull ? "" : dr["anlanph_text"].ToString();
            }

            return phrases;
        }
    }
}
