/*
 * Holds the app-wide constants: theme colors, two numeric settings, string keys for profile
 * options, contact channels and refusal reasons, endpoint URL templates, and Portuguese help and
 * data-use texts. Only the colors are computed, and Color.FromHex parses them during static
 * initialization. The URL templates come in three shapes. Those ending in '=' expect a value
 * appended. Those with {0}/{1} suit string.Format. Those with bracketed tokens such as
 * [fabricante] need text replacement, because string.Format leaves square brackets as they are.
 * Const values are compiled into each calling assembly, so a changed value reaches another
 * assembly only when that assembly is rebuilt.
 */
using Xamarin.Forms;

namespace SeguroApp.Infrastructure
{
    public class AppSettings
    {
        //COLORS
        public static Color PrimaryColor = Color.FromHex("#0063c0");
        public static Color GreenPrimaryColor = Color.FromHex("#0bbf80");
        public static Color ErrorColor = Color.FromHex("#aa2100");
        public static Color WarningColor = Color.FromHex("#fede51");
        public static Color DisabledColor = Color.FromHex("#e4e6e8");

        //GENERAL
        public const int DelayLoading = 350;
        public const int TimeoutHttClient = 200000;

        //ADDITIONAL INFORMATIONS FOR PERFIL
        public const string SOMENTE_SEGURADO = "somente-segurado";
        public const string USO_TRABALHO = "uso-trabalho";
        public const string USO_FACULDADE = "uso-faculdade";
        public const string FINANCIADO = "financiado";
        public const string KIT_GAS = "kit-gas";
        public const string ANTIFURTO = "antifurto";
        public const string RASTREADOR = "rastreador";
        public const string BLINDAGEM = "blindagem";
        public const string PCD = "pcd";
        public const string ISENCAO_FISCAL = "isencao-fiscal";


        //NOTIFICATIONS FIELDS
        public const string CHAVE_NOTIFICACAO_RESULTADO_PRONTO = "ChaveResultadoPronto";


        //FORMAS CONTATO
        public const string WHATSAPP = "whatsapp";
        public const string EMAIL = "email";
        public const string SMS = "sms";
        public const string LIGACAO_QUALQUER_HORARIO = "ligacao-qualquer-horario";
        public const string LIGACAO_HORARIO_AGENDADO = "ligacao-horario-agendado";

        //RECUSAS
        public const string MOTIVO_RECUSA_DADOS_INCORRETOS = "dados-incorretos";
        public const string MOTIVO_RECUSA_VALOR_DIFERENTE = "valor-diferente";
        public const string MOTIVO_RECUSA_DESISTIU = "desistiu";
        public const string MOTIVO_RECUSA_OUTROS = "outros";

        //SERVICOS
        public const string URL_GET_FABRICANTES = "https://veiculoapi.example/api/Fabricantes?code=YOUR_FUNCTION_KEY&tipo-veiculo=";
        /// <summary>
        /// [fabricante] and [tipoVeiculo] are bracket tokens, not format slots. Passing this string
        /// through string.Format would send the tokens literally.
        /// </summary>
        public const string URL_GET_MODELOS = "https://veiculoapi.example/api/Modelos?code=YOUR_FUNCTION_KEY&fabricante-key=[fabricante]&tipo-veiculo=[tipoVeiculo]";
        /// <summary>
        /// Versions need the same two tokens as models plus [modelo], so all three values must be
        /// known before building it.
        /// </summary>
        public const string URL_GET_VERSOES = "https://veiculoapi.example/api/Veiculos?code=YOUR_FUNCTION_KEY&fabricante-key=[fabricante]&tipo-veiculo=[tipoVeiculo]&modelo=[modelo]";
        /// <summary>
        /// This one takes only [codigoFipe], with no manufacturer or vehicle type.
        /// </summary>
        public const string URL_GET_VEICULOS_ANOS = "https://veiculoapi.example/api/GetDetalheFipe?code=YOUR_FUNCTION_KEY&codigoFipe=[codigoFipe]";
        /// <summary>
        /// Both the manufacturer key and the FIPE code must be substituted here.
        /// </summary>
        public const string URL_GET_VEICULO_BY_ID = "https://veiculoapi.example/api/GetVeiculoById?code=YOUR_FUNCTION_KEY&fabricante-key=[fabricante]&codigo-fipe=[codigoFipe]";

        /// <summary>
        /// The key value is appended directly after 'key='.
        /// </summary>
        public const string URL_GET_CONFIGURACOES = "https://perfil.example/api/GetConfiguracoes?code=YOUR_FUNCTION_KEY&key=";

        /// <summary>
        /// These POST templates carry no placeholders, so none of them needs formatting or
        /// replacement before use.
        /// </summary>
        public const string URL_POST_PERFIL = "https://perfil.example/api/Perfil?code=YOUR_FUNCTION_KEY";
        public const string URL_POST_PERFIL_VEICULO = "https://perfil.example/api/VeiculoSegurado?code=YOUR_FUNCTION_KEY";
        public const string URL_POST_PERFIL_SEGURADO = "https://perfil.example/api/Segurado?code=YOUR_FUNCTION_KEY";
        public const string URL_POST_PERFIL_CONDUTOR_PRINCIPAL = "https://perfil.example/api/CondutorPrincipal?code=YOUR_FUNCTION_KEY";
        public const string URL_POST_PERFIL_SEGURO = "https://perfil.example/api/Seguro?code=YOUR_FUNCTION_KEY";
        public const string URL_POST_PERFIL_SEGURO_RENOVACAO = "https://perfil.example/api/SeguroRenovacao?code=YOUR_FUNCTION_KEY";
        public const string URL_POST_PERFIL_CAMINHAO = "https://perfil.example/api/Caminhao?code=YOUR_FUNCTION_KEY";
        public const string URL_POST_DADOS_COMPRA = "https://perfil.example/api/PostDadosCompra?code=YOUR_FUNCTION_KEY";
        public const string URL_POST_DADOS_RENOVACAO = "https://perfil.example/api/PostDadosRenovacao?code=YOUR_FUNCTION_KEY";
        public const string URL_POST_PERFIL_FORMAS_CONTATO = "https://perfil.example/api/PostFormasContato?code=YOUR_FUNCTION_KEY";
        public const string URL_PUT_PERFIL_CORRETOR = "https://perfil.example/api/EnviarCorretor?code=YOUR_FUNCTION_KEY";
        public const string URL_PUT_PERFIL_RECALCULO = "https://perfil.example/api/PostRecalculo?code=YOUR_FUNCTION_KEY";
        /// <summary>
        /// {0} is the user id, as in string.Format(URL_GET_PERFIL_BY_USUARIO_ID, userId).
        /// </summary>
        public const string URL_GET_PERFIL_BY_USUARIO_ID = "https://perfil.example/api/GetPerfilByUsuarioId?code=YOUR_FUNCTION_KEY&user-id={0}";
        public const string URL_GET_PERFIL_ULTIMOS_PERFIS = "https://perfil.example/api/GetUltimosPerfis?code=YOUR_FUNCTION_KEY";
        /// <summary>
        /// {0} is the id and {1} the key. Calling string.Format with only one argument throws
        /// FormatException, because {1} has no matching argument.
        /// </summary>
        public const string URL_GET_PERFIL_BY_ID_CHAVE = "https://perfil.example/api/GetPerfil?code=YOUR_FUNCTION_KEY&id={0}&chave={1}";
        /// <summary>
        /// It has the same two slots as the GetPerfil template, in the same order.
        /// </summary>
        public const string URL_GET_STATUS_PERFIL_BY_ID_CHAVE = "https://perfil.example/api/GetStatusPerfil?code=YOUR_FUNCTION_KEY&id={0}&chave={1}";

        public const string URL_POST_USUARIO = "https://perfil.example/api/PostUsuario?code=YOUR_FUNCTION_KEY";
        public const string URL_POST_USUARIO_CODIGO_EMAIL = "https://perfil.example/api/PostUsuarioCodigoEmail?code=YOUR_FUNCTION_KEY";
        /// <summary>
        /// {0} is the email address and {1} the code. An address containing '+' must be encoded, or
        /// form-style query decoding turns it into a space.
        /// </summary>
        public const string URL_GET_USUARIO_CODIGO_EMAIL = "https://perfil.example/api/GetUsuarioCodigoEmail?code=YOUR_FUNCTION_KEY&email={0}&codigo={1}";

        public const string URL_POST_USUARIO_CODIGO_SMS = "https://perfil.example/api/PostUsuarioCodigoTelefone?code=YOUR_FUNCTION_KEY";
        /// <summary>
        /// {0} is the telephone and {1} the code. A leading '+' must become %2B for the same reason
        /// as with the email.
        /// </summary>
        public const string URL_GET_USUARIO_CODIGO_SMS = "https://perfil.example/api/GetUsuarioCodigoTelefone?code=YOUR_FUNCTION_KEY&telefone={0}&codigo={1}";

        public const string URL_POST_USUARIO_PERFIL = "https://perfil.example/api/PostUsuarioPerfil?code=YOUR_FUNCTION_KEY";
        public const string URL_POST_PERFIL_CUPOM = "https://perfil.example/api/PostPerfilCupomDesconto?code=YOUR_FUNCTION_KEY";
        public const string URL_POST_CALCULO_CUSTOMIZADO = "https://perfil.example/api/PostCalculoCustomizado?code=YOUR_FUNCTION_KEY";

        /// <summary>
        /// [codigo] is replaced as text. A code with reserved URL characters needs encoding before
        /// replacement.
        /// </summary>
        public const string URL_GET_CUPOM = "https://perfil.example/api/GetCupom?code=YOUR_FUNCTION_KEY&codigo=[codigo]";

        /// <summary>
        /// The key is appended directly after 'chave='.
        /// </summary>
        public const string URL_COTACOES = "https://perfil.example/api/GetResultadoCotacao?code=YOUR_FUNCTION_KEY&chave=";

        /// <summary>
        /// These three addresses, unlike the templates around them, carry no code parameter.
        /// </summary>
        public const string URL_POST_FALE_CONOSCO = "https://perfilapi.dradadex.example/fale-conosco";
        public const string URL_TERMOS_DE_USO = "https://vallatro.example/Home/TermosDeUso";
        public const string URL_POLITICA_PRIVACIDADE = "https://vallatro.example/Home/PoliticaPrivacidade";

        /// <summary>
        /// The bank code is appended directly after 'codigoBanco='.
        /// </summary>
        public const string URL_GET_BANCOS_SEGURADORA = "https://perfil.example/api/GetBancosSeguradora?code=YOUR_FUNCTION_KEY&codigoBanco=";

        /// <summary>
        /// The first slot is named perfilId rather than id: {0} is that id and {1} the key, and the
        /// same holds for the template below.
        /// </summary>
        public const string URL_GET_PROPOSTA = "https://perfil.example/api/GetProposta?code=YOUR_FUNCTION_KEY&perfilId={0}&chave={1}";
        public const string URL_GET_APOLICE = "https://perfil.example/api/GetApolice?code=YOUR_FUNCTION_KEY&perfilId={0}&chave={1}";

        /// <summary>
        /// This is a base address with no query string. Its trailing slash matters: when a relative
        /// path is resolved against it, the 'api' segment is kept rather than replaced.
        /// </summary>
        public const string URL_BASE_REAL_TIME_COMUNICATION = "https://admin-api.example/api/";

        /// <summary>
        /// There is one error endpoint per platform, and neither has placeholders.
        /// </summary>
        public const string URL_POST_ERROR_ANDROID = "https://admin-api.example/api/PostErrorAndroid?code=YOUR_FUNCTION_KEY";
        public const string URL_POST_ERROR_IOS = "https://admin-api.example/api/PostErrorIOS?code=YOUR_FUNCTION_KEY";

        public const string URL_POST_ASSINATURA_PROPOSTA = "https://perfil.example/api/PostAssinaturaProposta?code=YOUR_FUNCTION_KEY";
        public const string URL_POST_RECUSA_PROPOSTA = "https://perfil.example/api/PostRecusaProposta?code=YOUR_FUNCTION_KEY";

        //CONTEUDOS
        public const string EmaillHelp = "Por que tenho que informar o E-mail?";
        public const string EmaillHelpDescription = "O E-mail é um campo obrigatório solicitado por todas as seguradoras, sem informar esse campo infelizmente não conseguiremos calcular o seu seguro.";

        public const string LGPDEmail = "Como o Portal Exemplo irá usar o seu E-mail?";
        /// <summary>
        /// Line breaks are \r\n and bullets are '* ' prefixes, so the text reads as a list only
        /// where line breaks are rendered.
        /// </summary>
        public const string LGPDEmailDescription = "Usaremos o seu E-mail único e exclusivamente para seu relacionamento conosco, sendo os principais:\r\n \r\n* Confirmação dos dados de Cotação;\r\n* Término de Cotação;\r\n* Envio de Resultados;\r\n* Envio de Apólice;\r\n* Sinistros;\r\n* Lembrete de Renovação;\r\n \r\nSomente te enviaremos nossos E-mails de promoção se você aceitar os termos de condições.";

        public const string PlacaHelp = "Por que tenho que informar a Placa?";
        public const string PlacaHelpDescription = "A placa é opcional. Informando a placa podemos encontrar mais seguradoras para seu veículo.";
        /// <summary>
        /// This says the plate is required, the opposite of PlacaHelpDescription, so the two should
        /// not appear together for one field.
        /// </summary>
        public const string PlacaHelpRequired = "A placa é obrigatória para fazer a transmissão do seu seguro.";

        public const string LGPDPlaca = "Como o Portal Exemplo irá usar a Placa?";
        public const string LGPDPlacaDescription = "Usaremos a Placa do seu veículo única e exclusivamente para cotação, transmissão e renovação do seu seguro.";

        public const string CEPHelp = "Por que tenho que informar o CEP?";
        public const string CEPHelpDescription = "O CEP é um campo obrigatório. O modelo de risco onde é calculado o valor do seu seguro utiliza o CEP onde o veículo passa todas as noites.";

        public const string LGPDCEP = "Como o Portal Exemplo irá utilizar o CEP?";
        public const string LGPDCEPDescription = "Usaremos o CEP pernoite único e exclusivamente para cotação, transmissão e renovação do seu seguro.";

        public const string GenericHelp = "Porque preciso preencher esse dado e como ele será usado?";
        public const string CoberturasHelp = "O que são as Coberturas?";

        public const string GenericDescription = "Esse dado é necessário para que a seguradora nos retorne com a precificação adequada as informações prestadas e para que possamos nos comunicar com você, lhe enviando os orçamentos, propostas, documentações pertinentes a suas solicitações, bem como, lhe ajudar com eventuais dúvidas.";

        public const string FinancialHelpDescription = "Esse dado é necessário para efetuar o pagamento junto a seguradora sem interferência humana. Os dados são criptografados e não solicitamos confirmações por outro meio que não seja o aplicativo ou o whatsapp oficial do Portal Exemplo. ";

        /// <summary>
        /// [Id], [chave] and [tag] are replaced as text. The tag goes into the query string and
        /// needs URL encoding.
        /// </summary>
        public const string URL_POST_TAG = "https://admin-api.example/api/PostTagWorkItem?code=YOUR_FUNCTION_KEY&Id=[Id]&chave=[chave]&tag=[tag]";
        /// <summary>
        /// Same endpoint as the template above, with Id already fixed to 0, leaving only [chave]
        /// and [tag] to replace.
        /// </summary>
        public const string URL_POST_TAG_CHAVE = "https://admin-api.example/api/PostTagWorkItem?code=YOUR_FUNCTION_KEY&Id=0&chave=[chave]&tag=[tag]";

        /// <summary>
        /// The comment text goes into the query string, so spaces, accents and '&amp;' must be
        /// URL-encoded before it replaces [comentario]. An unencoded '&amp;' would cut the comment
        /// short.
        /// </summary>
        public const string URL_POST_COMENTARIO = "https://admin-api.example/api/PostComentarioWorkItem?code=YOUR_FUNCTION_KEY&Id=[Id]&chave=[chave]&comentario=[comentario]";

        public const string URL_POST_METRICA_CONVERSAO = "https://metricas.example/api/PostConversao?code=YOUR_FUNCTION_KEY";

        public const string URL_POST_CRIA_ATENDIMENTO = "https://admin-api.example/api/CriaAtendimentoUsuario?code=YOUR_FUNCTION_KEY";
    }
}
