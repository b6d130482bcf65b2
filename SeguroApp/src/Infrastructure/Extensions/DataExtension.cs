using PerfilApi.Domain.Validator;

using System;
using System.Globalization;

// In namespace SeguroApp so that the view models under it find these without a using.
namespace SeguroApp
{
    /// <summary>
    /// Dates as the app writes them: "dd/MM/yyyy".
    /// </summary>
    public static class DataExtension
    {
        /// <summary>
        /// "25/12/1990" gives 1990-12-25. Text that is not such a date gives DateTime.MinValue,
        /// which the entities read as "not informed".
        /// </summary>
        public static DateTime ToBrasilianDateTime(this string data)
        {
            DateTime.TryParseExact(data, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date);
            return date;
        }

        /// <summary>
        /// Day and time, e.g. "25/12/2024 14:30:00".
        /// </summary>
        public static string ToBrazilianDateString(this DateTime data)
        {
            return data.ToString("dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
        }

        public static bool IsFutureDate(this string data)
        {
            return ValidaData.IsFutureDate(data);
        }
    }
}
