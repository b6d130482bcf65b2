/*
 * Supplies the current time through replaceable delegates, and ResetClock puts back the system
 * clock. EhHorarioComercial reads UtcNow, so replacing that delegate changes its answer.
 */
using System;

namespace PerfilApi.Domain.Extensions
{
    public static class Clock
    {
        /// <summary>
        /// Public static fields shared by the whole process; a replacement affects every caller
        /// until reset.
        /// </summary>
        public static Func<DateTime> Now = () => DateTime.Now;
        public static Func<DateTime> UtcNow = () => DateTime.UtcNow;

        public static void ResetClock()
        {
            Now = () => DateTime.Now;
            UtcNow = () => DateTime.UtcNow;
        }
        public static bool EhHorarioComercial()
        {
            TimeZoneInfo brasiliaZone =
                TimeZoneInfo.FindSystemTimeZoneById("E. South America Standard Time");

            DateTime brasiliaNow =
                TimeZoneInfo.ConvertTimeFromUtc(UtcNow(), brasiliaZone);

            bool isWeekday = brasiliaNow.DayOfWeek != DayOfWeek.Saturday &&
                             brasiliaNow.DayOfWeek != DayOfWeek.Sunday;

            // Hours 8 through 16 qualify: 16:59 gives true, 17:00 gives false.
            bool isBusinessHour = brasiliaNow.Hour >= 8 && brasiliaNow.Hour < 17;

            return isWeekday && isBusinessHour;
        }
    }
}
