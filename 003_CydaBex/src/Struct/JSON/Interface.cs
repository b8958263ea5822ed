using System.IO;

namespace CydaBex.Struct.JSON
{
    /// <summary>
    /// Interface pour les classes qui doivent être encodé en JSON pour être envoyé à un client.
    /// </summary>
    interface IJSONEncoder
    {
        /// <summary>
        /// Encode l'objet en JSON pour l'envoyer sur le reseau.
        /// </summary>
        void WriteJSON(StringWriter writer);
    }

    /// <summary>
    /// Interface pour les classes qui doivent être décodées depuis la réception d'un paquet JSON.
    /// </summary>
    interface IJSONReader
    {
        /// <summary>
        /// Receives the JSON packet already parsed as an untyped object, so each implementer must
        /// cast and check the shape it expects.
        /// </summary>
        void LoadJSON(object json);
    }
}
