namespace PerfilApi.Domain.Entities
{
    /// <summary>
    /// Numeric values are gapped and likely persisted, so keep existing numbers when adding states.
    /// </summary>
    public enum Status
    {
        EmPreenchimento = 1,
        AguardandoCorretor = 5,
        EmAtendimento = 6,
        Cotando = 10,
        CotandoLiberarCalculo = 11,
        ResultadoProcessado = 15,
        ResultadoEnviado = 20,
        Pronto = 30,
        Erro = 40,
        Vendido = 80,
        EmTransmissao = 90,
        Transmitido = 160,
        AguardandoAssinaturaProposta = 200,
        PropostaAssinada = 250,
        ApoliceEnviada = 340,
        NaoVendido = 500,
        Teste = 999,

        // Names the app uses for existing states.
        Iniciado = EmPreenchimento,
        Rascunho = EmPreenchimento,
        Aguardando = AguardandoCorretor,
        InProgress = Cotando,
        CotacaoPronta = Pronto,
        PROPOSTA_ASSINADA = PropostaAssinada,

        // States of a profile as its card in the app shows them.
        Calculando = 1001,
        AguardandoConsultor = 1002,
        ConsultorHumano = 1003,
        CalculadoAprovado = 1004,
        Contratando = 1005,
        AguardandoConfirmacao = 1006,
        EmAnaliseProposta = 1007,
        PagamentoAprovado = 1008,
        Cancelado = 1009,
        Expirado = 1010,
        FalhaPagamento = 1011,
        Finalizado = 1012,
        Finalizado_Falha = 1013,
        resultado_encaminhado_automatico = 1014,

        // Steps of an automatic quote, pushed live while it runs.
        Comecando = 1101,
        ComecandoCotacoes = 1102,
        ProcessandoCotacoes = 1103,
        ProcessandoCotacoesEmp = 1104,
        FinalizandoCotacoes = 1105,
        FinalizandoCotacoesEmp = 1106,
        Finalizada = 1107,

        // Steps of a quote calculation, pushed live while it runs (Cotando is one of them).
        Criando = 1201,
        SolicitarViaSusep = 1202,
        CriandoRelatorios = 1203,
        RecuperandoResultados = 1204,
        Finalizando = 1205,

        // Steps of a custom-coverage quote, pushed live while it runs.
        PopulandoCotacaoCustomizada = 1301,
        SalvandoCotacaoCustomizada = 1302,
        ConsultandoCotacaoCustomizada = 1303,
        ObtendoExcelCustomizada = 1304,
        CotacaoClienteCompleta = 1305,
        DownloadCotacaoCompleta = 1306,
        Processado = 1307,

        // Stages of a sold policy at the insurer (PROPOSTA_ASSINADA above is one of them; a proposal
        // sent to the insurer is the one the quotes list shows as under analysis, an issued policy
        // the one it shows as "Apólice Emitida").
        CADASTRANDO = 1401,
        CALCULANDO_TARIFACAO = 1402,
        INICIANDO_ENVIO_PROPOSTA = 1403,
        PROPOSTA_ENVIADA = EmAnaliseProposta,
        EMITIDO_NA_SEGURADORA = 1405,
        APOLICE_EMITIDA = PagamentoAprovado
    }
}
