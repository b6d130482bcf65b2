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
        Teste = 999
    }
}
