using Polly;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace SeguroApp.Services.Interfaces
{
    public interface IErrorService
    {
        void TrackError(Exception ex, string errorMessage = null);

        /// <summary>
        /// Takes a Polly retry result, which holds either a response or an exception.
        /// </summary>
        void TrackRetryError(DelegateResult<HttpResponseMessage> ex);

        Task TrackError(string errorMessage);
    }
}
