/*
 * Builds the fixed content of the home screen: review tips, insurance products, help shortcuts and
 * partner logos. Each set is held in its own ObservableCollection, together with the small model
 * classes declared beside it. All four collections are created once in the constructor. The class
 * raises no property change events, so views only ever see the instances created there. The
 * partner list is passed through Shuffle after loading.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using SeguroApp.Infrastructure.Extensions;
using SeguroApp.Models;

namespace SeguroApp.ViewModels.Pages
{
    class HomeViewModel
    {
        readonly INavigation _navigation;

        public ObservableCollection<Revisao> Revisoes { get; set; }
        public ObservableCollection<ProdutoServico> ProdutosServicos { get; set; }
        public ObservableCollection<Ajuda> Ajudas { get; set; }
        public ObservableCollection<Parceiro> Parceiros { get; set; }    

        /// <summary>
        /// The loaders run before the navigation is stored, but none of them reads it, so this
        /// order does not affect their results.
        /// </summary>
        public HomeViewModel(INavigation navigation)
        {            
            ObterRevisoes();
            ObterProdutosServicos();
            ObterParceiros();
            ObterAjudas();
            _navigation = navigation;
        }

        /// <summary>
        /// Descriptions contain "\n" to split each label over two lines, and Imagem names an image
        /// resource. TipoAjuda tells the view which help action an item stands for.
        /// </summary>
        void ObterAjudas()
        {
            Ajudas = new ObservableCollection<Ajuda>
            {
                new Ajuda { Imagem = "online", Descricao = "Consultor\n On-line", TipoAjuda = TipoAjuda.AtendimentoOnLine},
                new Ajuda { Imagem = "phone", Descricao = "Fale\n Conosco", TipoAjuda = TipoAjuda.FaleConosco},
                new Ajuda { Imagem = "list_solid", Descricao = "Termos\n de Uso", TipoAjuda = TipoAjuda.TermosDeUso},
                new Ajuda { Imagem = "round_privacy_tip", Descricao = "Política \nde Privacidade", TipoAjuda = TipoAjuda.PoliticaDePrivacidade}
            };
        }

        /// <summary>
        /// Two fixed tips; the lower-case titulo and subtitulo properties are the names the view
        /// binds to.
        /// </summary>
        void ObterRevisoes()
        {
            Revisoes = new ObservableCollection<Revisao>();
            Revisoes.Add(new Revisao
            {
                titulo = "Manutenção",
                subtitulo = "Estão em dia com a\nmanutenção do seu veículo?\nFaça o acompanhamento da manutenção."
            });
            Revisoes.Add(new Revisao
            {
                titulo = "Vai viajar",
                subtitulo = "Faça o checklist."
            });
        }
        /// <summary>
        /// Three products, each tagged with the ProdutoServicoEnum value that identifies which
        /// quote flow it stands for.
        /// </summary>
        void ObterProdutosServicos()
        {
            ProdutosServicos = new ObservableCollection<ProdutoServico>();
            ProdutosServicos.Add(new ProdutoServico
            {
                Imagem = "carro_servico",
                Descricao = "Seguro\nAuto",
                TipoServico = ProdutoServicoEnum.CotacaoAuto 
            }); ;
            ProdutosServicos.Add(new ProdutoServico
            {
                Imagem = "moto_servico",
                Descricao = "Seguro\nMoto",
                TipoServico = ProdutoServicoEnum.CotacaoMoto
            });
            ProdutosServicos.Add(new ProdutoServico
            {
                Imagem = "caminhao_servico",
                Descricao = "Seguro\nCaminhão",
                TipoServico = ProdutoServicoEnum.CotacaoCaminhao
            });
        }

       /// <summary>
       /// Sixteen logo file names are added and then Shuffle is called on the collection, so the
       /// displayed order comes from that extension rather than from this listing.
       /// </summary>
       void ObterParceiros()
        {
            Parceiros = new ObservableCollection<Parceiro>();

            Parceiros.Add(new Parceiro { imagem = "Azul.png" });
            Parceiros.Add(new Parceiro { imagem = "Allianz.png" });
            Parceiros.Add(new Parceiro { imagem = "Aliro.png" });
            Parceiros.Add(new Parceiro { imagem = "Bradesco.png" });
            Parceiros.Add(new Parceiro { imagem = "HDI.png" });
            Parceiros.Add(new Parceiro { imagem = "Liberty.png" });
            Parceiros.Add(new Parceiro { imagem = "MSIG.png" });
            Parceiros.Add(new Parceiro { imagem = "Porto.png" });
            Parceiros.Add(new Parceiro { imagem = "Sompo.png" });
            Parceiros.Add(new Parceiro { imagem = "Sulamerica.png" });
            Parceiros.Add(new Parceiro { imagem = "Suhai.png" });
            Parceiros.Add(new Parceiro { imagem = "Zurich.png" });
            Parceiros.Add(new Parceiro { imagem = "Ituran.png" });
            Parceiros.Add(new Parceiro { imagem = "Tokio.png" });
            Parceiros.Add(new Parceiro { imagem = "Mapfre.png" });
            Parceiros.Add(new Parceiro { imagem = "Itau.png" });
            Parceiros.Shuffle();
        }
    }

    /// <summary>
    /// Plain data holders bound by the home view; they carry no logic and raise no change
    /// notifications.
    /// </summary>
    public class Revisao
    {
        public string titulo { get; set; }

        public string subtitulo { get; set; }
    }

    public class ProdutoServico
    {
        public string Imagem { get; set; }

        public string Descricao { get; set; }

        public ProdutoServicoEnum TipoServico { get; set; }
    }
    public class Ajuda
    {
        public string Imagem { get; set; }

        public string Descricao { get; set; }

        public TipoAjuda TipoAjuda { get; set; }
    }

    public class Parceiro
    {
        public string imagem { get; set; }
    }

}
