/*
 * Wraps one error message, taken from an exception or from a Polly DelegateResult.
 */
using Polly;
using System;
using System.Net.Http;

namespace SeguroApp.Models
{
    public class LogErro
    {
        public LogErro() { }
        public LogErro(Exception ex)
        {
            // A null exception throws NullReferenceException here.
            Erro = ex.Message;
        }

        public LogErro(DelegateResult<HttpResponseMessage> ex)
        {
            // A null result, or one holding a response instead of an exception, leaves Erro null.
            Erro = ex?.Exception?.Message;
        }

        public string Erro { get; set; }
    }
}
