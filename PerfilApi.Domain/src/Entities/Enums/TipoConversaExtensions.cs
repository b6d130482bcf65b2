using System;
using System.Linq;

namespace PerfilApi.Domain.Entities.Enums
{
    //Era para utilizar o Enum Plataforma, porém ele vai ser mais flexivel e dinamico
    public static class TipoConversaExtensions
    {
        /// <summary>
        /// Returns the Display attribute name when it is present. Otherwise it returns the enum
        /// member name, so it never returns null.
        /// </summary>
        public static string GetDisplayName(this TipoConversa tipoConversa)
        {
            return tipoConversa.GetType()
                            .GetMember(tipoConversa.ToString())
                            .FirstOrDefault()
                            ?.GetCustomAttributes(typeof(System.ComponentModel.DataAnnotations.DisplayAttribute), false)
                            .OfType<System.ComponentModel.DataAnnotations.DisplayAttribute>()
                            .SingleOrDefault()?.GetName() ?? tipoConversa.ToString();
        }
    }
}
