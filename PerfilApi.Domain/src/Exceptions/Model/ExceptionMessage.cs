/*
 * Pairs a code with a message text; the constructor sets both, and both stay writable afterwards.
 */
namespace PerfilApi.Domain.Exceptions.Model
{
    public class ExceptionMessage
    {
        public ExceptionMessage(string code, string message)
        {
            Code = code;
            Message = message;
        }
        
        public string Code { get; set; }
        public string Message { get; set; }
    }
}
