using PerfilApi.Domain.Entities.Enums;
using PerfilApi.Domain.Model;

namespace PerfilApi.Domain.Entities.BOT
{
    /// <summary>
    /// Classe que representa um fluxo para envio automático pelo BOT (Resposta e Mensagem)
    /// </summary>
    public class FluxoConversa
    {
        /// <summary>
        /// A flow step is identified by type plus Passo.
        /// </summary>
        public TipoConversa TipoConversa { get; set; }

        /// <summary>
        /// Cada passo, tem uma resposta diferente, conforme a pergunta anterior
        /// </summary>
        public int Passo { get; set; }

        /// <summary>
        /// Mensagem de Resposta Automatica do BOT de Resposta Automática
        /// </summary>
        public string Mensagem { get; set; }

        /// <summary>
        /// Mensagem para mostrar ao usuário caso ele informe algo não esperado
        /// </summary>
        public string MensagemErro { get; set; }

        /// <summary>
        /// Possíveis opções de respostas do usuário
        /// </summary>
        public string Opcoes { get; set; }

        /// <summary>
        /// Utilizada caso seja necessario pegar valores do passo anterior, como por exemplo CPF/CNPJ
        /// </summary>
        public string UrlIntegracao { get; set; }

        /// <summary>
        /// Validade do acesso ao link para executar o fluxo
        /// </summary>
        public int DiasParaExpiracao { get; set; }

        /// <summary>
        /// Última atividade do fluxo
        /// </summary>
        public bool EhUltimaEtapa { get; set; }

        public bool CriarAtendimento { get; set; }

        /// <summary>
        /// Método utilitário para fazerformatar mensagem em um padrão aceito pelo WhatsApp\n\n
        /// Api do Whatsaap só aceita \n para quebra de linha
        /// </summary>
        public string MessageToWhatsAppFormat
        {
            // Each "<br/>" segment is followed by "\n", so the output always ends with "\n".
            // "a<br/>b" becomes "a\nb\n". A null Mensagem throws.
            get
            {
                string[] linhas = this.Mensagem.Split(new string[] { "<br/>" }, System.StringSplitOptions.None);
                string mensagem = "";

                foreach (string linha in linhas)
                {
                    mensagem = mensagem + linha + "\n";
                }

                return mensagem;
            }
        }

        /// <summary>
        /// Builds the board link for a work item by inserting its id into the URL.
        /// </summary>
        public string GetAzureDevopsLink(int workItemId)
        {
            return string.Format("https://devops.example/Seguros/_boards/board/t/Buscador%20Seguros/Atividade/?workitem={0}", workItemId);
        }
    }
}
