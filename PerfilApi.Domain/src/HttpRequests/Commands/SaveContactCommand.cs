/*
 * Creates a contact by posting the serialized Contato to contactUrl with HTTP Basic credentials. A
 * success status yields the body parsed as ContactReponse; any other status throws
 * ApplicationException whose message ends with the server's body.
 */
namespace PerfilApi.Domain.HttpRequests.Commands
{
    using Entities.Mautic;
    using Newtonsoft.Json;
    using System;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Text;
    using System.Threading.Tasks;

    public class SaveContactCommand
    {
        private readonly string contactUrl;
        private readonly string user;
        private readonly string password;

        public SaveContactCommand(string contactUrl, string user, string password)
        {
            this.contactUrl = contactUrl;
            this.user = user;
            this.password = password;
        }

        public async Task<ContactReponse> Execute(Contato contact)
        {
            using (var client = new HttpClient())
            {
                // The header value is Base64 of the ASCII bytes of "user:password" and is rebuilt
                // on every call, since each call makes a new client.
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(ASCIIEncoding.ASCII.GetBytes($"{user}:{password}")));
                var content = new StringContent(JsonConvert.SerializeObject(contact), Encoding.UTF8, "application/json");
                var respo = await client.PostAsync(contactUrl, content);
                var responseMessage = await respo.Content.ReadAsStringAsync();

                // IsSuccessStatusCode is true only for 200 to 299; any other status, even one with
                // a readable body, goes to the throw.
                if (respo.IsSuccessStatusCode)
                {
                    Console.WriteLine(responseMessage);
                    return JsonConvert.DeserializeObject<ContactReponse>(responseMessage);
                }                   
                else
                    throw new ApplicationException($"Não foi possível inserir o contato {responseMessage}");
            }
        }
    }
}
