/*
 * Posts an authentication email request to a send endpoint whose path holds a template number and
 * a contact id, using HTTP Basic credentials, and returns the parsed ContactReponse. One
 * constructor fixes the template and contact in fields for the one-argument Execute. The other
 * stores only the URL and credentials for the three-argument Execute, which takes them per call. A
 * non-success status raises ApplicationException carrying the response body.
 */
namespace PerfilApi.Domain.HttpRequests.Commands
{
    using Entities.Enums;
    using Entities.Mautic;
    using PerfilApi.Domain.Entities.Mautic.Emails;
    using System;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Text;
    using System.Threading.Tasks;

    public class EnviarEmailContactCommand
    {
        private readonly string contactUrl;
        private readonly string user;
        private readonly string password;
        /// <summary>
        /// Set only by the five-argument constructor; the shorter constructor leaves this at the
        /// enum's default value and contactId at zero.
        /// </summary>
        private readonly TemplateEmail templateEmail;
        private readonly int contactId;
        public EnviarEmailContactCommand(string contactUrl, string user, string password, TemplateEmail templateEmail, int contactId)
        {
            this.contactUrl = contactUrl;
            this.user = user;
            this.password = password;
            this.templateEmail = templateEmail;
            this.contactId = contactId;
        }
        /// <summary>
        /// Pair this constructor with the three-argument Execute, since the fields read by the
        /// one-argument overload stay at their defaults.
        /// </summary>
        public EnviarEmailContactCommand(string contactUrl, string user, string password)
        {
            this.contactUrl = contactUrl;
            this.user = user;
            this.password = password;
        }

        public async Task<ContactReponse> Execute(EmailAutenticacaoRequest emailRequest)
        {

            using (var client = new HttpClient())
            {
                // The header value is Base64 of the ASCII bytes of "user:password"; any non-ASCII
                // character becomes "?" before encoding.
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(ASCIIEncoding.ASCII.GetBytes($"{user}:{password}")));
                var content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(emailRequest), Encoding.UTF8, "application/json");
                // The enum is written as its integer, so template 3 and contact 42 give contactUrl
                // + "3/contact/42/send"; contactUrl must end with a slash.
                var respo = await client.PostAsync($"{contactUrl}{(int)templateEmail}/contact/{contactId}/send", content);
                var responseMessage = await respo.Content.ReadAsStringAsync();

                // The body is read before the status check so that the failure message can include
                // the server's reply.
                if (respo.IsSuccessStatusCode)
                {
                    Console.WriteLine(responseMessage);
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<ContactReponse>(responseMessage);
                }
                else
                    throw new ApplicationException($"Não foi possível inserir o contato {responseMessage}");
            }
        }
        /// <summary>
        /// Sends the same request as the other overload, but the template and contact id come from
        /// the arguments and not from the fields.
        /// </summary>
        public async Task<ContactReponse> Execute(EmailAutenticacaoRequest emailRequest, int contactid, TemplateEmail templateEmail)
        {
            using (var client = new HttpClient())
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(ASCIIEncoding.ASCII.GetBytes($"{user}:{password}")));
                var content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(emailRequest), Encoding.UTF8, "application/json");
                var respo = await client.PostAsync($"{contactUrl}{(int)templateEmail}/contact/{contactid}/send", content);
                var responseMessage = await respo.Content.ReadAsStringAsync();

                if (respo.IsSuccessStatusCode)
                {
                    Console.WriteLine(responseMessage);
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<ContactReponse>(responseMessage);
                }
                else
                    throw new ApplicationException($"Não foi possível inserir o contato {responseMessage}");
            }
        }
    }
}
