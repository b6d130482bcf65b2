/*
 * Exception with no message or data; callers tell it apart by type alone.
 */
using System;

namespace PerfilApi.Domain.Exceptions
{
    public class EmailAlreadyExistsException : Exception 
    {
        public EmailAlreadyExistsException() {  }
    }
}
