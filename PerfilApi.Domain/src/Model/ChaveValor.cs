namespace PerfilApi.Domain.Model
{
    /// <summary>
    /// One option of a list: Key is what is stored and sent, Value is the text shown, and KeyId
    /// names the list the option belongs to.
    /// </summary>
    public class ChaveValor
    {
        public string Key { get; set; }

        public string Value { get; set; }

        public string KeyId { get; set; }
    }
}
