/*
 * Posts a ZenviaRequest as JSON to contactUrl with HTTP Basic credentials built from account and
 * password. On success the body is written to the console and parsed into a ZenviaResponse;
 * otherwise ApplicationException is thrown with the body in its message.
 */
namespace PerfilApi.Domain.HttpRequests.Commands
{
    using Entities.Mautic;
    using Entities.Zenvia;
    using System;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Text;
    using System.Threading.Tasks;

    public class EnviarSMSContactCommand
    {
        private readonly string contactUrl;
        private readonly string account;
        private readonly string password;

        public EnviarSMSContactCommand(string contactUrl, string account, string password)
        {
            this.contactUrl = contactUrl;
            this.account = account;
            this.password = password;
        }

        public async Task<ZenviaResponse> Execute(ZenviaRequest smsmRequest)
        {
            using (var client = new HttpClient())
            {
                // The credentials are Base64 of the ASCII bytes of "account:password" and are
                // rebuilt on each call, because each call creates its own client.
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(ASCIIEncoding.ASCII.GetBytes($"{account}:{password}")));
                // Asks for a JSON reply, which the success path parses directly into
                // ZenviaResponse.
                client.DefaultRequestHeaders.Add("Accept", "application/json");

                var content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(smsmRequest), Encoding.UTF8, "application/json");
                // The URL is used exactly as given, with no path appended.
                var respo = await client.PostAsync(contactUrl, content);
                var responseMessage = await respo.Content.ReadAsStringAsync();

                if (respo.IsSuccessStatusCode)
                {
                    Console.WriteLine(responseMessage);
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<ZenviaResponse>(responseMessage);
                }
                else
                    throw new ApplicationException($"Não foi possível inserir o contato {responseMessage}");
            }
        }
    }
}
