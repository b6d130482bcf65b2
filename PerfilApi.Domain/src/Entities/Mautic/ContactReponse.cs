/*
 * ContactReponse wraps a single Contact record. Contact holds contact metadata: who created it,
 * when it was added, points and id.
 */
using System;

namespace PerfilApi.Domain.Entities.Mautic
{
    public class ContactReponse
    {
        public Contact Contact { get; set; }

    }

    public class Contact
    {
        public bool IsPublished { get; set; }
        public DateTime DateAdded { get; set; }
        /// <summary>
        /// Members typed object, or object arrays, accept values of any shape. Code that reads them
        /// has to check the runtime type before using the content.
        /// </summary>
        public object DateModified { get; set; }
        public int CreatedBy { get; set; }
        public string CreatedByUser { get; set; }
        public object ModifiedBy { get; set; }
        public object ModifiedByUser { get; set; }
        public int Id { get; set; }
        public int Points { get; set; }
        public object Color { get; set; }
        public object Fields { get; set; }
        public object LastActive { get; set; }
        public object Owner { get; set; }
        public object[] IpAddresses { get; set; }
        public object[] Tags { get; set; }
        public object Utmtags { get; set; }
        public object Stage { get; set; }
        public object DateIdentified { get; set; }
        public object PreferredProfileImage { get; set; }
        public object[] DoNotContact { get; set; }
        public object[] FrequencyRules { get; set; }
    }

}
