/*
 * Accepts a plate string only when it is non-empty and exactly eight characters long; its
 * characters are not checked.
 */
using System;

namespace PerfilApi.Domain.Validator
{
    public class ValidaPlaca
    {
        public static bool IsValid(String placa)
        {
            if (!String.IsNullOrEmpty(placa) && placa?.Length == 8)
                return true;
            else
                return false;
        }
    }
}
