/*
 * Carries the same renewal scheduling data as the profile-based entry, but is keyed by a fleet ID
 * instead of a profile ID and also names the vehicle.
 */
using System;

namespace PerfilApi.Domain.Entities
{
	public class AgendamentoRenovacaoFrota
	{
		public string NomeSegurado { get; set; }
		public string Veiculo { get; set; }
		public string MesAnoReferencia { get; set; }
		public int FrotaId { get; set; }
		public Guid Chave { get; set; }
		public int WorkItemId { get; set; }
		public DateTime DataFimVigencia { get; set; }
		public string UrlApolice { get; set; }
		public string Apolice { get; set; }
		public string CodigoCI { get; set; }
		public bool Processado { get; set; }
		public string CpfCnpj { get; set; }
	}
}
