using System;
using System.Collections.Generic;
using CydaBex.Utility;
using CydaBex.Constants;
using CydaBex.Struct.JSON;

namespace CydaBex.Exceptions
{
	/// <summary>
	/// Tipo di eccezione generata quando si verific un errore da un operazione sul database.
	/// </summary>
	public class DBException : Exception
	{
		private Dictionary<string, Object> details;

        /// <summary>
        /// Costruttore di base che definisce un'eccezione operativa.
        /// </summary>
        /// <param name="operationName">Identificativo dell'operazione</param>
        /// <param name="error">Identificativo dell'errore verificato</param>
        public DBException(string operationName, string error)
        {
            // Each constructor builds its own dictionary with the same four keys, so the typed
            // getters below can cast without a key check.
            this.details = new Dictionary<string, object>();

            this.details.Add("OperationName", operationName);

            this.details.Add("Error", error);

            // Local server time, taken when the exception object is built, not when it is thrown
            // or logged.
            this.details.Add("Time", DateTime.Now);
			
			// Without an explicit message, this fixed placeholder token is stored unchanged as the
			// message.
			this.details.Add("Message", GenericConstants.GENERIC_ERROR_MESSAGE);
        }

        /// <summary>
        /// Costruttore di base che definisce un'eccezione operativa.
        /// </summary>
        /// <param name="operationName">Identificativo dell'operazione</param>
        /// <param name="error">Identificativo dell'errore verificato</param>
        /// <param name="message">Messaggio dell'errore</param>
        public DBException(string operationName, string error, string message)
        {
            this.details = new Dictionary<string, object>();

            this.details.Add("OperationName", operationName);

            this.details.Add("Error", error);

            this.details.Add("Time", DateTime.Now);

            this.details.Add("Message", message);
        }

        /// <summary>
        /// Restituisce l'eccezione in formato id value pronto per la serializzazione JSON.
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, object> getExceptionForJSONParser()
        {
            // Returns the live dictionary, not a copy, so changes made by the caller also alter
            // what the getters and convertToJSON return.
            return this.details;
        }

		/// <summary>
		/// Restituisce il messaggio dell'eccezione.
		/// </summary>
		/// <returns></returns>
		public string getMessage()
		{
		    // The casts assume the values set by the constructors; putting a different type under
		    // a key through the dictionary returned above makes them throw InvalidCastException.
		    return (string)this.details["Message"];
		}

        /// <summary>
        /// Restituisce il codice dell'errore.
        /// </summary>
        /// <returns></returns>
        public string getError()
        {
            return (string)this.details["Error"];
        }

        /// <summary>
        /// Restituisce il codice dell'operazione.
        /// </summary>
        /// <returns></returns>
        public string getOperationName()
        {
            return (string)this.details["OperationName"];
        }

        /// <summary>
        /// Restituisce l'orario di generazione dell'eccezione.
        /// </summary>
        /// <returns></returns>
        public DateTime getExceptionTimestamp()
        {
            return (DateTime)this.details["Time"];
        }

        /// <summary>
        /// Restituisce un messaggio JSON con parametri evento, timestamp e payload.
        /// </summary>
        /// <returns></returns>
        public string convertToJSON()
        {
            return Struct.JSON.JSON.Encode(details);
        }


        /// <summary>
        /// Restituisce la stringa dell'eccezione.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Time is formatted through Utils here, while convertToJSON passes the raw DateTime to
            // the encoder.
            return ("OperationName: " + this.details["OperationName"] + ", Message: " + this.details["Message"] + ", Error: " + this.details["Error"] + ", Time: " + Utils.convertDateTimeToString((DateTime)this.details["Time"]));
        }
	}
}
