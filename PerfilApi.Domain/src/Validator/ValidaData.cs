using System;
using System.Globalization;
using PerfilApi.Domain.Extensions;

namespace PerfilApi.Domain.Validator
{
    public static class ValidaData
    {
        /// <summary>
        /// A real calendar date written "dd/MM/yyyy".
        /// </summary>
        public static bool IsDate(String data)
        {
            return TryParse(data, out _);
        }

        /// <summary>
        /// A date as IsDate accepts it, later than today.
        /// </summary>
        public static bool IsFutureDate(String data)
        {
            return TryParse(data, out var date) && date > Clock.Now().Date;
        }

        internal static bool TryParse(String data, out DateTime date)
        {
            return DateTime.TryParseExact(data, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
        }
    }
}
