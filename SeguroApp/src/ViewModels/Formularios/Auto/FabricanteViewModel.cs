/*
 * List item for a vehicle manufacturer, built either from a bare name or from a Fabricante entity.
 * The entity's name also fills Descricao, and its vehicle type and the selection flag are copied.
 * Dispose clears Nome before the base cleanup.
 */
using PerfilApi.Domain.Entities;
using PerfilApi.Domain.Entities.Enums;
using SeguroApp.Infrastructure.Base;

namespace SeguroApp.ViewModels.Formularios.Auto
{
    public class FabricanteViewModel : BaseListItem
    {
        private bool _disposed;

        public FabricanteViewModel(string nome)
        {
            Nome = nome;
        }

        public FabricanteViewModel(Fabricante item, bool isSelected)
        {
            Nome = item.Nome;
            TipoVeiculo = item.TipoVeiculo;
            IsSelected = isSelected;
            Descricao = item.Nome;
        }

        public int Ordem { get; set; }
        public string Nome { get; set; }
        public TipoVeiculo TipoVeiculo { get; set; }

        protected override void Dispose(bool disposing)
        {
            if (disposing && !_disposed)
            {
                Nome = null;
            }
            base.Dispose(disposing);
        }
    }
}
