/*
 * Pairs an Id with a current group index and a current step index.
 */
using SeguroApp.ViewModels;

namespace SeguroApp.Models
{
    public class FormCache 
    {
        public long Id { get; set; }

        public int CurrentGroup { get; set; }
        public int CurrentStep { get; set; }
    }
}
