/*
 * Wraps a ChaveValor key/text pair as a bindable list item and copies Value into Descricao as
 * well. GetChaveValor builds a new ChaveValor from the item's current Key and Value.
 */
using System;
using PerfilApi.Domain.Model;
using SeguroApp.Infrastructure.Base;

namespace SeguroApp.ViewModels.Formularios
{
	public class ChaveValorViewModel : BaseListItem, IDisposable
	{
		private bool _disposed;

		public string Key { get; set; }
		
		public string Value { get; set; }

		/// <summary>
		/// A null argument yields an item whose Key, Value and Descricao are all null.
		/// </summary>
		public ChaveValorViewModel(ChaveValor chaveValor)
        {
            Key = chaveValor?.Key;
            Value = chaveValor?.Value;
            Descricao = chaveValor?.Value;
        }

        public ChaveValor GetChaveValor()
        {
            return new ChaveValor { Key = Key, Value = Value };
        }

        protected override void Dispose(bool disposing)
		{
			// The _disposed flag makes Key and Value clear only once, while base disposal runs on
			// every call.
			if (disposing && !_disposed)
			{
				_disposed = true;

                Value = null;
                Key = null;
			}
			base.Dispose(disposing);
		}
	}
}
