using System;
using PerfilApi.Domain.Extensions;

namespace PerfilApi.Domain.Validator
{
    public static class ValidaDataNascimento
    {
        /// <summary>
        /// A date as ValidaData.IsDate accepts it, not after today and at most 120 years ago. The
        /// insured's form also keeps a company's founding date here, so no minimum age applies.
        /// </summary>
        public static bool IsBornDate(String dataNascimento)
        {
            var hoje = Clock.Now().Date;
            return ValidaData.TryParse(dataNascimento, out var date) && date <= hoje && date >= hoje.AddYears(-120);
        }
    }
}
