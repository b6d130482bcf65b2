/*
 * Sends insurance profile data from the app to remote HTTP endpoints and reads profiles and their
 * status back, using the shared HttpClient from ServiceConnection and Newtonsoft.Json for every
 * body. Write methods serialize their argument as JSON, POST it, and retry whenever the response
 * has a non-success status; read methods issue a GET and retry only when an HttpRequestException
 * is thrown. Every policy allows three retries after the first call, waiting 2, 4 and 8 seconds,
 * and reports each retry to the IErrorService resolved through DependencyService. The class keeps
 * no fields of its own, so calls are independent of one another; the PerfilChave that PostPerfil
 * returns is the same type EnviarCorretor later takes.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Polly;
using PerfilApi.Domain.Entities;
using PerfilApi.Domain.Model;
using Perfil = PerfilApi.Domain.Entities.Perfil;
using Segurado = PerfilApi.Domain.Entities.Segurado;
using Seguro = PerfilApi.Domain.Entities.Seguro;
using SeguroRenovacao = PerfilApi.Domain.Entities.SeguroRenovacao;
using VeiculoSegurado = PerfilApi.Domain.Entities.VeiculoSegurado;
using PerfilApi.Domain.DTO;
using SeguroApp.Services.Interfaces;
using Xamarin.Forms;

namespace SeguroApp.Services
{
    /// <summary>
    /// Each method builds a fresh Polly policy on every call, so retry counters and waits are never
    /// shared between calls or between concurrent callers.
    /// </summary>
    public class PerfilServices : IPerfilServices
    {
        /// <summary>
        /// Saves a profile and returns the key the server sends back in the response body.
        /// </summary>
        public async Task<PerfilChave> PostPerfil(Perfil perfil)
        {
            // Attempt numbers start at 1, so Math.Pow(2, attempt) gives waits of 2, 4 and 8
            // seconds; with the first call that is up to four POSTs and about 14 seconds of
            // waiting. Only failing status codes are handled here: an exception thrown by
            // PostAsync, such as a network failure, is not retried and propagates straight to the
            // caller.
            var retryPolicy = Policy
              .HandleResult<HttpResponseMessage>(message => !message.IsSuccessStatusCode)
              .WaitAndRetryAsync(3, attempt => TimeSpan.FromSeconds(Math.Pow(2, attempt)), onRetry: (ex, time)
              => {
                  // The first lambda argument is Polly's DelegateResult wrapping the failed
                  // response rather than a thrown exception, which is why TrackRetryError is used
                  // here instead of TrackError.
                  DependencyService.Get<IErrorService>().TrackRetryError(ex);
                  Console.WriteLine($"Ocorreu um erro ao salvar o perfil.");
              });
            // When retries run out, a result-handling policy returns the last failing response
            // instead of throwing, so the status has to be checked again after this call.
            var httpResponse = await retryPolicy.ExecuteAsync(async () =>
            {
                Console.WriteLine($"Salvando Perfil...");
                // Building the content inside the delegate creates a new request body for every
                // attempt; the encoding and media type give the request a Content-Type of
                // application/json with a UTF-8 charset.
                var content = new StringContent(JsonConvert.SerializeObject(perfil), Encoding.UTF8, "application/json");
                var retorno = await ServiceConnection.HttpClient.PostAsync($"https://insurance-functions.example/api/Perfil?code=YOUR_FUNCTION_KEY", content);
                return retorno;
            });

            // Reached either after the first successful response or after the fourth failed
            // attempt.
            if (httpResponse.IsSuccessStatusCode)
            {
                // A response body of JSON null deserializes to null here rather than throwing, so
                // callers can receive a null key.
                return JsonConvert.DeserializeObject<PerfilChave>(await httpResponse.Content.ReadAsStringAsync());
            }
            // The message embeds the whole serialized profile, so anything that logs this
            // exception text also records the payload.
            throw new ApplicationException("Erro salvando perfil:" + JsonConvert.SerializeObject(perfil));
        }

        /// <summary>
        /// Same flow as PostPerfil but returns nothing; success is signalled only by the absence of
        /// an exception.
        /// </summary>
        public async Task PostVeiculo(VeiculoSegurado veiculoSegurado)
        {
            var retryPolicy = Policy
              .HandleResult<HttpResponseMessage>(message => !message.IsSuccessStatusCode)
              .WaitAndRetryAsync(3, attempt => TimeSpan.FromSeconds(Math.Pow(2, attempt)), onRetry: (ex, time)
              => {
                  DependencyService.Get<IErrorService>().TrackRetryError(ex);
                  // For status-code failures the delegate result holds no exception, and a null
                  // interpolates as empty text, so only the fixed message is printed.
                  Console.WriteLine($"Ocorreu um erro ao salvar o Veículo.{ex.Exception}");
              });
            var httpResponse = await retryPolicy.ExecuteAsync(async () =>
            {
                Console.WriteLine($"Salvando Veículo...");
                var content = new StringContent(JsonConvert.SerializeObject(veiculoSegurado), Encoding.UTF8, "application/json");
                var retorno = await ServiceConnection.HttpClient.PostAsync($"https://insurance-functions.example/api/VeiculoSegurado?code=YOUR_FUNCTION_KEY", content);
                return retorno;
            });

            // Any non-success status left after all retries becomes an ApplicationException
            // carrying the serialized vehicle.
            if (!httpResponse.IsSuccessStatusCode) throw new ApplicationException("Erro salvando Veículo:" + JsonConvert.SerializeObject(veiculoSegurado));
        }

        public async Task PostCondutorPrincipal(CondutorPrincipal condutorPrincipal)
        {
            var retryPolicy = Policy
              .HandleResult<HttpResponseMessage>(message => !message.IsSuccessStatusCode)
              .WaitAndRetryAsync(3, attempt => TimeSpan.FromSeconds(Math.Pow(2, attempt)), onRetry: (ex, time)
              => {
                  DependencyService.Get<IErrorService>().TrackRetryError(ex);
                  Console.WriteLine($"Ocorreu um erro ao salvar o Condutor Principal.");
              });
            var httpResponse = await retryPolicy.ExecuteAsync(async () =>
            {
                Console.WriteLine($"Salvando Condutor Principal...");
                var content = new StringContent(JsonConvert.SerializeObject(condutorPrincipal), Encoding.UTF8, "application/json");
                var retorno = await ServiceConnection.HttpClient.PostAsync($"https://insurance-functions.example/api/CondutorPrincipal?code=YOUR_CONDUTOR_FUNCTION_KEY", content);
                return retorno;
            });

            if (!httpResponse.IsSuccessStatusCode) throw new ApplicationException("Erro salvando Condutor Principal:" + JsonConvert.SerializeObject(condutorPrincipal));
        }

        public async Task PostSeguro(Seguro seguro)
        {
            var retryPolicy = Policy
              .HandleResult<HttpResponseMessage>(message => !message.IsSuccessStatusCode)
              .WaitAndRetryAsync(3, attempt => TimeSpan.FromSeconds(Math.Pow(2, attempt)), onRetry: (ex, time)
              => {
                  DependencyService.Get<IErrorService>().TrackRetryError(ex);
                  Console.WriteLine($"Ocorreu um erro ao salvar o Seguro.");
              });
            var httpResponse = await retryPolicy.ExecuteAsync(async () =>
            {
                Console.WriteLine($"Salvando Seguro...");
                var json = JsonConvert.SerializeObject(seguro);
                // The JSON is printed to the console on every attempt, before the request is sent.
                Console.WriteLine(json);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                var retorno = await ServiceConnection.HttpClient.PostAsync($"https://insurance-functions.example/api/Seguro?code=YOUR_FUNCTION_KEY", content);
                return retorno;
            });

            // The error message serializes the policy a second time instead of reusing the json
            // built inside the delegate, which is out of scope here.
            if (!httpResponse.IsSuccessStatusCode) throw new ApplicationException("Erro salvando Seguro:" + JsonConvert.SerializeObject(seguro));
        }

        public async Task PostSegurado(Segurado segurado)
        {
            var retryPolicy = Policy
              .HandleResult<HttpResponseMessage>(message => !message.IsSuccessStatusCode)
              .WaitAndRetryAsync(3, attempt => TimeSpan.FromSeconds(Math.Pow(2, attempt)), onRetry: (ex, time)
              => {
                  DependencyService.Get<IErrorService>().TrackRetryError(ex);
                  Console.WriteLine($"Ocorreu um erro ao salvar o Segurado.");
              });
            var httpResponse = await retryPolicy.ExecuteAsync(async () =>
            {
                Console.WriteLine($"Salvando Segurado...");
                var json = JsonConvert.SerializeObject(segurado);
                Console.WriteLine(json);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                var retorno = await ServiceConnection.HttpClient.PostAsync($"https://insurance-functions.example/api/Segurado?code=YOUR_FUNCTION_KEY", content);
                return retorno;
            });

            if (!httpResponse.IsSuccessStatusCode) throw new ApplicationException("Erro salvando Segurado:" + JsonConvert.SerializeObject(segurado));
        }

        /// <summary>
        /// Forwards a profile key to the broker endpoint and reports the outcome as a bool rather
        /// than throwing on a failing status.
        /// </summary>
        public async Task<bool> EnviarCorretor(PerfilChave perfilChave)
        {
            var retryPolicy = Policy
              .HandleResult<HttpResponseMessage>(message => !message.IsSuccessStatusCode)
              .WaitAndRetryAsync(3, attempt => TimeSpan.FromSeconds(Math.Pow(2, attempt)), onRetry: (ex, time)
              => {
                  DependencyService.Get<IErrorService>().TrackRetryError(ex);
                  Console.WriteLine($"Ocorreu um erro ao Enviado para o Corretor.");
              });
            var httpResponse = await retryPolicy.ExecuteAsync(async () =>
            {
                Console.WriteLine($"Enviando para Cotação...");
                var json = JsonConvert.SerializeObject(perfilChave);
                Console.WriteLine(json);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                var retorno = await ServiceConnection.HttpClient.PostAsync($"https://insurance-functions.example/api/EnviarCorretor?code=YOUR_FUNCTION_KEY", content);
                return retorno;
            });
            // False means all four attempts returned a non-success status; exceptions from
            // PostAsync still escape, so callers must handle both a false result and a thrown
            // error.
            return httpResponse.IsSuccessStatusCode;
        }

        /// <summary>
        /// Same flow as EnviarCorretor, but posts the full profile to the recalculation endpoint.
        /// </summary>
        public async Task<bool> Recalcular(Perfil perfil)
        {
            var retryPolicy = Policy
              .HandleResult<HttpResponseMessage>(message => !message.IsSuccessStatusCode)
              .WaitAndRetryAsync(3, attempt => TimeSpan.FromSeconds(Math.Pow(2, attempt)), onRetry: (ex, time)
              => {
                  DependencyService.Get<IErrorService>().TrackRetryError(ex);
                  Console.WriteLine($"Ocorreu um erro ao Enviado para o Corretor fazer o recáculo.");
              });
            var httpResponse = await retryPolicy.ExecuteAsync(async () =>
            {
                Console.WriteLine($"Enviando para Cotação...");
                var json = JsonConvert.SerializeObject(perfil);
                Console.WriteLine(json);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                var retorno = await ServiceConnection.HttpClient.PostAsync($"https://insurance-functions.example/api/PostRecalculo?code=YOUR_RECALCULO_FUNCTION_KEY", content);
                return retorno;
            });
            // True only when the last response has a success status; a failing status after all
            // retries gives false.
            return httpResponse.IsSuccessStatusCode;
        }

        /// <summary>
        /// Fetches the status of one profile, identified by both its numeric id and its Guid key.
        /// </summary>
        public async Task<PerfilStatusDTO> GetStatusPerfil(long id, Guid chave)
        {
            // GetStringAsync throws HttpRequestException on a non-success status as well as on
            // transport errors, so this exception-only policy still retries failing status codes.
            // After the third retry the last exception is rethrown to the caller.
            var retryPolicy = Policy
                .Handle<HttpRequestException>()
                .WaitAndRetryAsync(3, attempt => TimeSpan.FromSeconds(Math.Pow(2, attempt)), onRetry: (ex, time)
                => {
                    // Here the callback receives the actual thrown exception, so its Message can
                    // be printed and TrackError is used.
                    DependencyService.Get<IErrorService>().TrackError(ex);
                    Console.WriteLine("Ocorreu um erro ao buscar o status: " + ex.Message + $", tentando novamente...");
                });
            var result = await retryPolicy.ExecuteAsync(async () =>
            {
                Console.WriteLine($"Obtendo status...");
                // The Guid is written in its default hyphenated form when interpolated into the
                // query string.
                var retorno = await ServiceConnection.HttpClient.GetStringAsync($"https://insurance-functions.example/api/GetStatusPerfil?code=YOUR_STATUS_FUNCTION_KEY&id={id}&chave={chave}");
                // Deserialization runs inside the retried delegate, but a JSON parsing error is
                // not an HttpRequestException, so a malformed body fails at once without retry.
                return JsonConvert.DeserializeObject<PerfilStatusDTO>(retorno);
            });

            return result;
        }

        /// <summary>
        /// Lists the profile keys belonging to one user, with the same retry rules as
        /// GetStatusPerfil.
        /// </summary>
        public async Task<IList<PerfilChave>> GetPerfisByUsuarioId(int userId)
        {
            var retryPolicy = Policy
                .Handle<HttpRequestException>()
                .WaitAndRetryAsync(3, attempt => TimeSpan.FromSeconds(Math.Pow(2, attempt)), onRetry: (ex, time)
                => {
                    DependencyService.Get<IErrorService>().TrackError(ex);
                    Console.WriteLine("Ocorreu um erro ao buscar o status: " + ex.Message + $", tentando novamente...");
                });
            var result = await retryPolicy.ExecuteAsync(async () =>
            {
                Console.WriteLine($"Obtendo status...");
                // The user id is sent in a query parameter named user-id, hyphen included.
                var retorno = await ServiceConnection.HttpClient.GetStringAsync($"https://insurance-functions.example/api/GetPerfilByUsuarioId?code=YOUR_FUNCTION_KEY&user-id={userId}");
                // An empty JSON array yields an empty list, while a JSON null body yields null
                // instead of a list.
                return JsonConvert.DeserializeObject<IList<PerfilChave>>(retorno);
            });

            return result;
        }

        /// <summary>
        /// Lists recent profiles; the request carries no caller-supplied parameters, so the result
        /// depends only on the server.
        /// </summary>
        public async Task<IList<PerfilChave>> GetUltimosPerfis()
        {
            var retryPolicy = Policy
                .Handle<HttpRequestException>()
                .WaitAndRetryAsync(3, attempt => TimeSpan.FromSeconds(Math.Pow(2, attempt)), onRetry: (ex, time)
                => {
                    DependencyService.Get<IErrorService>().TrackError(ex);
                    Console.WriteLine("Ocorreu um erro ao buscar o status: " + ex.Message + $", tentando novamente...");
                });
            var result = await retryPolicy.ExecuteAsync(async () =>
            {
                Console.WriteLine($"Obtendo status...");
                var retorno = await ServiceConnection.HttpClient.GetStringAsync($"https://insurance-functions.example/api/GetUltimosPerfis?code=YOUR_ULTIMOS_PERFIS_FUNCTION_KEY");
                return JsonConvert.DeserializeObject<IList<PerfilChave>>(retorno);
            });

            return result;
        }

        /// <summary>
        /// Saves renewal data for a policy; a failing status after all retries throws, as in the
        /// other Post methods that return no value.
        /// </summary>
        public async Task PostSeguroRenovacao(SeguroRenovacao seguroRenovacao)
        {
            var retryPolicy = Policy
              .HandleResult<HttpResponseMessage>(message => !message.IsSuccessStatusCode)
              .WaitAndRetryAsync(3, attempt => TimeSpan.FromSeconds(Math.Pow(2, attempt)), onRetry: (ex, time)
              => {
                  DependencyService.Get<IErrorService>().TrackRetryError(ex);
                  Console.WriteLine($"Ocorreu um erro ao salvar o seguro renovação.");
              });
            var httpResponse = await retryPolicy.ExecuteAsync(async () =>
            {
                Console.WriteLine($"Salvando seguro renovação...");
                var json = JsonConvert.SerializeObject(seguroRenovacao);
                Console.WriteLine(json);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                var retorno = await ServiceConnection.HttpClient.PostAsync($"https://insurance-functions.example/api/SeguroRenovacao?code=YOUR_FUNCTION_KEY", content);
                return retorno;
            });

            if (!httpResponse.IsSuccessStatusCode) throw new ApplicationException("Erro salvando seguro renovação:" + JsonConvert.SerializeObject(seguroRenovacao));
        }

        /// <summary>
        /// Loads a full profile by id and key, with the same retry rules as GetStatusPerfil.
        /// </summary>
        public async Task<Perfil> GetPerfilByIdChave(long id, Guid chave)
        {
            var retryPolicy = Policy
                .Handle<HttpRequestException>()
                .WaitAndRetryAsync(3, attempt => TimeSpan.FromSeconds(Math.Pow(2, attempt)), onRetry: (ex, time)
                => {
                    DependencyService.Get<IErrorService>().TrackError(ex);
                    Console.WriteLine("Ocorreu um erro ao buscar o os perfis: " + ex.Message + $", tentando novamente...");
                });
            var result = await retryPolicy.ExecuteAsync(async () =>
            {
                Console.WriteLine($"Obtendo status...");
                var retorno = await ServiceConnection.HttpClient.GetStringAsync($"https://insurance-functions.example/api/GetPerfil?code=YOUR_FUNCTION_KEY&id={id}&chave={chave}");
                // The whole body is mapped onto the Perfil entity, so fields missing from the JSON
                // keep their default values.
                return JsonConvert.DeserializeObject<Perfil>(retorno);
            });

            return result;
        }

        /// <summary>
        /// Posts a Segurado exactly as PostSegurado does, but to the contact-methods endpoint, so
        /// the same object type is saved through two different routes.
        /// </summary>
        public async Task PostFormasContato(Segurado segurado)
        {
            var retryPolicy = Policy
              .HandleResult<HttpResponseMessage>(message => !message.IsSuccessStatusCode)
              .WaitAndRetryAsync(3, attempt => TimeSpan.FromSeconds(Math.Pow(2, attempt)), onRetry: (ex, time)
              => {
                  DependencyService.Get<IErrorService>().TrackRetryError(ex);
                  Console.WriteLine($"Ocorreu um erro ao salvar as Formas de Contato.");
              });
            var httpResponse = await retryPolicy.ExecuteAsync(async () =>
            {
                Console.WriteLine($"Salvando Segurado...");
                var json = JsonConvert.SerializeObject(segurado);
                Console.WriteLine(json);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                var retorno = await ServiceConnection.HttpClient.PostAsync($"https://insurance-functions.example/api/PostFormasContato?code=YOUR_FUNCTION_KEY", content);
                return retorno;
            });

            if (!httpResponse.IsSuccessStatusCode) throw new ApplicationException("Erro salvando Formas de Contato:" + JsonConvert.SerializeObject(segurado));
        }

        /// <summary>
        /// Saves truck data with the same retry and throw rules as the other Post methods that
        /// return no value.
        /// </summary>
        public async Task PostCaminhao(Caminhao caminhao)
        {
            var retryPolicy = Policy
              .HandleResult<HttpResponseMessage>(message => !message.IsSuccessStatusCode)
              .WaitAndRetryAsync(3, attempt => TimeSpan.FromSeconds(Math.Pow(2, attempt)), onRetry: (ex, time)
              => {
                  DependencyService.Get<IErrorService>().TrackRetryError(ex);
                  Console.WriteLine($"Ocorreu um erro ao salvar o caminhão.");
              });
            var httpResponse = await retryPolicy.ExecuteAsync(async () =>
            {
                Console.WriteLine($"Salvando seguro renovação...");
                var json = JsonConvert.SerializeObject(caminhao);
                Console.WriteLine(json);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                var retorno = await ServiceConnection.HttpClient.PostAsync($"https://insurance-functions.example/api/Caminhao?code=YOUR_CAMINHAO_FUNCTION_KEY", content);
                return retorno;
            });

            if (!httpResponse.IsSuccessStatusCode) throw new ApplicationException("Erro salvando caminhão: " + JsonConvert.SerializeObject(caminhao));
        }

        /// <summary>
        /// Saves a discount coupon linked to a profile; a failing status after all retries throws
        /// an ApplicationException.
        /// </summary>
        public async Task PostCupomDesconto(PerfilCupomDesconto perfilCupomDesconto)
        {
            var retryPolicy = Policy
              .HandleResult<HttpResponseMessage>(message => !message.IsSuccessStatusCode)
              .WaitAndRetryAsync(3, attempt => TimeSpan.FromSeconds(Math.Pow(2, attempt)), onRetry: (ex, time)
              => {
                  DependencyService.Get<IErrorService>().TrackRetryError(ex);
                  Console.WriteLine($"Ocorreu um erro ao salvar o caminhão.");
              });
            var httpResponse = await retryPolicy.ExecuteAsync(async () =>
            {
                Console.WriteLine($"Salvando Cupom de desconto...");
                var json = JsonConvert.SerializeObject(perfilCupomDesconto);
                Console.WriteLine(json);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                var retorno = await ServiceConnection.HttpClient.PostAsync($"https://insurance-functions.example/api/PostPerfilCupomDesconto?code=YOUR_CUPOM_FUNCTION_KEY", content);
                return retorno;
            });

            if (!httpResponse.IsSuccessStatusCode) throw new ApplicationException("Erro salvando caminhão: " + JsonConvert.SerializeObject(perfilCupomDesconto));
        }

        /// <summary>
        /// Sends a customized coverage to the custom-calculation endpoint; unlike Recalcular, a
        /// final failure throws instead of returning false.
        /// </summary>
        public async Task PostCoberturaCustomizada(Cobertura cobertura)
        {
            var retryPolicy = Policy
              .HandleResult<HttpResponseMessage>(message => !message.IsSuccessStatusCode)
              .WaitAndRetryAsync(3, attempt => TimeSpan.FromSeconds(Math.Pow(2, attempt)), onRetry: (ex, time)
              => {
                  DependencyService.Get<IErrorService>().TrackRetryError(ex);
                  Console.WriteLine($"Ocorreu um erro ao salvar cotação customizada.");
              });
            var httpResponse = await retryPolicy.ExecuteAsync(async () =>
            {
                Console.WriteLine($"Salvando Cupom de desconto...");
                var json = JsonConvert.SerializeObject(cobertura);
                Console.WriteLine(json);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                var retorno = await ServiceConnection.HttpClient.PostAsync($"https://insurance-functions.example/api/PostCalculoCustomizado?code=YOUR_CALCULO_CUSTOMIZADO_FUNCTION_KEY", content);
                return retorno;
            });

            // The exception text carries the serialized coverage, so the caller can see which
            // request failed after the fourth attempt.
            if (!httpResponse.IsSuccessStatusCode) throw new ApplicationException("Erro salvando cotação customizada: " + JsonConvert.SerializeObject(cobertura));
        }
    }
}
