using System;
using System.Collections.Generic;
using CydaBex.Struct.ResourceInfo;

namespace CydaBex.Struct.UserInfo
{
    /// <summary>
    /// The logged-in user: the an_user row and the resources of the user's role.
    /// </summary>
    public class User
    {
        private Dictionary<string, Resource> resources = new Dictionary<string, Resource>();

        public User(int id, String name, String surname, String mail, bool is_associate, IEnumerable<Resource> resources)
        {
            this.Id = id;
            this.Name = name;
            this.Surname = surname;
            this.Mail = mail;
            this.Is_associate = is_associate;

            foreach (Resource resource in resources) this.resources[resource.Name] = resource;
        }

        public int Id { get; set; }

        public String Name { get; set; }

        public String Surname { get; set; }

        public String Mail { get; set; }

        public bool Is_associate { get; set; }

        /// <summary>
        /// Restituisce la risorsa del ruolo con quel nome; una risorsa che il ruolo non ha è disabilitata e in sola lettura.
        /// </summary>
        public Resource getResourceByName(String name)
        {
            Resource resource;
            return resources.TryGetValue(name, out resource) ? resource : new Resource(0, name, false, true);
        }
    }
}
