/*
 * Pairs a profile Id with a Guid Chave; the profile request paths are built from both.
 */
namespace PerfilApi.Domain.Model
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public class PerfilChave
    {
        [Key]
        public long Id { get; set; }
        public Guid Chave { get; set; }
    }
}
