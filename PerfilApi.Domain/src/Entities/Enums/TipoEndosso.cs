/*
 * Endorsement kinds with Display names; AlteracaoGenerica is zero, so an unset value reads as a
 * generic change.
 */
using System.ComponentModel.DataAnnotations;

namespace PerfilApi.Domain.Entities.Enums
{
    public enum TipoEndosso
    {
        [Display(Name = "Alteração Genérica")]
        AlteracaoGenerica = 0,
        [Display(Name = "Cancelamento")]
        Cancelamento = 1,
        [Display(Name = "Inclusão de item (veículo)")]
        InclusãoDeItem = 2,
        [Display(Name = "Substituição de veículo")]
        SubstituicaoDeVeiculo = 3
    }
}
