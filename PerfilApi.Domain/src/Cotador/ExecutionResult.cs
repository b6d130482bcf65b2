/*
 * Reports whether an operation succeeded, with an optional message. The one-argument constructor
 * leaves Message null, and both properties stay settable afterwards.
 */
#region


#endregion

namespace PerfilApi.Domain.Cotador
{
    public class ExecutionResult
    {
        public ExecutionResult(
            bool   isSuccess,
            string message)
        {
            IsSuccess = isSuccess;
            Message   = message;
        }

        public ExecutionResult(bool isSuccess)
        {
            IsSuccess = isSuccess;
        }

        public bool IsSuccess { get; set; }

        public string Message { get; set; }
    }
}
