/*
 * Models one insurance quote from two free-text inputs: the insurer name in Seguradora and the
 * price text in Preco. Everything else is derived from them: ids, display names, images, a local
 * PDF path, the accepted payment methods and the installment tables. Getters that depend on the
 * insurer either match substrings of the upper-cased Seguradora themselves or switch on
 * SeguradoraEnum, which matches the same way on every read. The price goes from Preco to
 * ValorAVista (normalized "R$ x,yy" text), then to ValorAhVistaConvertido (a pt-BR decimal), then
 * into each Parcelas* dictionary. Nothing is cached, so every read recomputes from the current
 * Seguradora, Preco and LiberarPagamentoBoleto.
 */
using PerfilApi.Domain.Entities.Enums;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace PerfilApi.Domain.Entities
{
    /// <summary>
    /// String properties start as null, and every insurer getter except NomeSeguradora calls
    /// Seguradora.ToUpper(), so a new Cotacao throws a NullReferenceException on those getters
    /// until Seguradora is set.
    /// </summary>
    public class Cotacao
    {
        public string Id { get; set; }
        public string Chave { get; set; }
        public long PerfilId { get; set; }
        public string Ordem { get; set; }
        /// <summary>
        /// Free text, not a fixed code: each derived member finds the insurer by substring of its
        /// upper-cased form, so any name containing a known token is accepted, and the first token
        /// in that member's check order wins.
        /// </summary>
        public string Seguradora { get; set; }
        /// <summary>
        /// Raw price text as received; ValorAVista describes which token layouts turn into a number
        /// and which are ignored.
        /// </summary>
        public string Preco { get; set; }
        public string Franquia { get; set; }
        public string Cobertura { get; set; }
        public string DanosMateriais { get; set; }
        public string DanosCorporais { get; set; }
        public string DanosMorais { get; set; }
        public string MorteInvalidez { get; set; }
        public string Vidros { get; set; }
        /// <summary>
        /// Free-text answer read only by EhCarroReserva.
        /// </summary>
        public string CarroReserva { get; set; }
        public bool Excluido { get; set; }
        public bool EnviarApoliceSeguradoraAtual { get; set; }
        public bool ExpirouAutomatico { get; set; }
        public bool ApoliceEnviada { get; set; }
        /// <summary>
        /// Read only by ParcelasBoleto; while false, boleto offers just the single full payment
        /// under key 1.
        /// </summary>
        public bool LiberarPagamentoBoleto { get; set; }
        public TipoCotacao? TipoCotacao { get; set; }

        /// <summary>
        /// True only when CarroReserva has text and, upper-cased, contains none of the negative
        /// markers checked below; null or empty gives false. Example: "Não" upper-cases to "NÃO"
        /// and yields false, while "7 dias" yields true.
        /// </summary>
        public bool EhCarroReserva
        {
            get
            {
                if (!string.IsNullOrEmpty(CarroReserva))
                {
                    // Matching is by substring, so a marker is found anywhere in the text;
                    // trimming the ends does not change the result of Contains.
                    if (!(CarroReserva?.ToUpper()?.TrimStart().TrimEnd().Contains("NAO") == true) &&
                        !(CarroReserva?.ToUpper()?.TrimStart().TrimEnd().Contains("NÃO") == true) &&
                        !(CarroReserva?.ToUpper()?.TrimStart().TrimEnd().Contains("N ÃO") == true)
                         
                        ) return true;
                } 
                return false;
            }
        } 
        public string Assistencia { get; set; }
        public bool FranquiaReduzida { get; set; }
        /// <summary>
        /// Depends only on whether UrlDocumentoCotacaoSeguradora is null or empty; the link itself
        /// is never checked.
        /// </summary>
        public bool PossuiDocumentoCotacaoSeguradora => !string.IsNullOrEmpty(UrlDocumentoCotacaoSeguradora);
        public string UrlDocumentoCotacaoSeguradora { get; set; }
        public TipoPlano TipoPlano { get; set; }
        /// <summary>
        /// Picks an image file name from the first token that matches in this order, and falls back
        /// to a generic icon; the order matters only for a name that contains more than one token.
        /// </summary>
        public string LogoSeguradora
        {
            get
            {
                if (Seguradora.ToUpper().Contains("AZUL")) return "azulLogo.png";
                if (Seguradora.ToUpper().Contains("ALIRO")) return "aliroLogo.png";
                if (Seguradora.ToUpper().Contains("BRADESCO")) return "bradescoLogo.jpg";
                if (Seguradora.ToUpper().Contains("HDI")) return "hdiLogo.png";
                if (Seguradora.ToUpper().Contains("LIBERTY")) return "libertyLogo.jpg";
                if (Seguradora.ToUpper().Contains("MSIG")) return "msigLogo.jpg";
                if (Seguradora.ToUpper().Contains("PORTO")) return "portoSeguroLogo.png";
                if (Seguradora.ToUpper().Contains("SOMPO")) return "sompoLogo.png";
                if (Seguradora.ToUpper().Contains("SULA")) return "sulAmericaLogo.jpg";
                if (Seguradora.ToUpper().Contains("SUHAI")) return "suhaiLogo.png";
                if (Seguradora.ToUpper().Contains("ZURICH")) return "zurichLogo.jpg";
                if (Seguradora.ToUpper().Contains("ITURAN")) return "ituranLogo.jpg";
                if (Seguradora.ToUpper().Contains("ALLIANZ")) return "allianzLogo.jpg";
                if (Seguradora.ToUpper().Contains("TOKIO")) return "tokioLogo.jpg";
                return "icon.png";
            }
        }
        /// <summary>
        /// Upper-case id for the insurer, also the fallback of NomeSeguradoraRelacaoBanco; a name
        /// matching no token gives INDEFINIDO, not null or empty.
        /// </summary>
        public string IdSeguradora
        {
            get
            {
                if (Seguradora.ToUpper().Contains("AZUL")) return "AZUL";
                if (Seguradora.ToUpper().Contains("ALIRO")) return "ALIRO";
                if (Seguradora.ToUpper().Contains("BRADESCO")) return "BRADESCO";
                if (Seguradora.ToUpper().Contains("HDI")) return "HDI";
                if (Seguradora.ToUpper().Contains("LIBERTY")) return "LIBERTY";
                if (Seguradora.ToUpper().Contains("MSIG")) return "MSIG";
                if (Seguradora.ToUpper().Contains("PORTO")) return "PORTO";
                if (Seguradora.ToUpper().Contains("SOMPO")) return "SOMPO";
                if (Seguradora.ToUpper().Contains("SULA")) return "SULA";
                if (Seguradora.ToUpper().Contains("SUHAI")) return "SUHAI";
                if (Seguradora.ToUpper().Contains("ZURICH")) return "ZURICH";
                if (Seguradora.ToUpper().Contains("ITURAN")) return "ITURAN";
                if (Seguradora.ToUpper().Contains("ALLIANZ")) return "ALLIANZ";
                if (Seguradora.ToUpper().Contains("TOKIO")) return "TOKIO";
                if (Seguradora.ToUpper().Contains("MITSUI")) return "MITSUI";
                return "INDEFINIDO";
            }
        }
        /// <summary>
        /// Builds the expected local PDF path: a fixed base folder, then a per-insurer prefix and
        /// the result of RemoveLetters on Seguradora. Three branches use no prefix and instead
        /// insert a separator before the last character of that result. Example: if RemoveLetters
        /// returns "12345", Insert at Math.Max(5 - 1, 0) = 4 gives "1234_5"; an empty result gives
        /// just "_", because the index is clamped to 0.
        /// </summary>
        public string LocalPathCotacao
        {
            get
            {
                // Absolute folder with forward slashes; every branch except the INDEFINIDO
                // fallback starts its path with it.
                var base_path = "C:/CytafenSeguros/PDF/Calculo/Auto";
                if (Seguradora.ToUpper().Contains("AZUL")) return base_path + "/" + Seguradora.RemoveLetters().Insert(Math.Max(Seguradora.RemoveLetters().Length - 1, 0), "_") + ".pdf";
                if (Seguradora.ToUpper().Contains("ALIRO")) return base_path + "/aliro_" + Seguradora.RemoveLetters() + ".pdf";
                if (Seguradora.ToUpper().Contains("BRADESCO")) return base_path + "/BRADESCO_" + Seguradora.RemoveLetters().Insert(Math.Max(Seguradora.RemoveLetters().Length - 1, 0), "-") + ".pdf";
                if (Seguradora.ToUpper().Contains("HDI")) return base_path + "/hdi_" + Seguradora.RemoveLetters() + ".pdf";
                if (Seguradora.ToUpper().Contains("LIBERTY")) return base_path + "/LIBERTY_" + Seguradora.RemoveLetters() + ".pdf";
                if (Seguradora.ToUpper().Contains("MSIG")) return base_path + "/MSIG_" + Seguradora.RemoveLetters() + ".pdf";
                if (Seguradora.ToUpper().Contains("PORTO")) return base_path + "/" + Seguradora.RemoveLetters().Insert(Math.Max(Seguradora.RemoveLetters().Length - 1, 0), "_") + ".pdf";
                if (Seguradora.ToUpper().Contains("SOMPO")) return base_path + "/sompo_" + Seguradora.RemoveLetters() + ".pdf";
                if (Seguradora.ToUpper().Contains("SULA")) return base_path + "/SULAMERICA_" + Seguradora.RemoveLetters() + ".pdf";
                if (Seguradora.ToUpper().Contains("SUHAI")) return base_path + "/suhai_" + Seguradora.RemoveLetters() + ".pdf";
                if (Seguradora.ToUpper().Contains("ZURICH")) return base_path + "/ZURICH_" + Seguradora.RemoveLetters() + ".pdf";
                if (Seguradora.ToUpper().Contains("ITURAN")) return base_path + "/ITURAN_" + Seguradora.RemoveLetters() + ".pdf";
                if (Seguradora.ToUpper().Contains("ALLIANZ")) return base_path + "/ALLIANZ_" + Seguradora.RemoveLetters() + ".pdf";
                if (Seguradora.ToUpper().Contains("TOKIO")) return base_path + "/TOKIO_" + Seguradora.RemoveLetters() + ".pdf";
                if (Seguradora.ToUpper().Contains("MITSUI")) return base_path + "/MITSUI_" + Seguradora.RemoveLetters() + ".pdf";
                if (Seguradora.ToUpper().Contains("MAPFRE")) return base_path + "/MAPFRE_" + Seguradora.RemoveLetters() + ".pdf";
                // Only this branch strips diacritics before matching. It sits after every other
                // token, so the short ITA substring is tried only when no longer token matched.
                if (Seguradora.ToUpper().RemoveDiacritics().Contains("ITA")) return base_path + "/" + Seguradora.RemoveLetters().Insert(Math.Max(Seguradora.RemoveLetters().Length - 1, 0), "_") + ".pdf";
                // A name matching no token gives the text INDEFINIDO instead of a path, so callers
                // must test for it before using the result as a file location.
                return "INDEFINIDO";
            }
        }
        /// <summary>
        /// Returns a fixed hosted image link per insurer for email content; two of the branches
        /// return the same link, and a name matching no token gives INDEFINIDO.
        /// </summary>
        public string ImagemEmail
        {
            get
            {
                if (Seguradora.ToUpper().Contains("AZUL")) return "http://cdn.mcauto-images-production.sendgrid.net/1cb843b093c2393c/762482c5-f082-4489-b8a9-f66477a8a2ec/180x180.png";
                if (Seguradora.ToUpper().Contains("ALIRO")) return "http://cdn.mcauto-images-production.sendgrid.net/1cb843b093c2393c/f5fa1278-519e-4be2-8115-a21c6f09ef4b/180x179.png";
                if (Seguradora.ToUpper().Contains("BRADESCO")) return "http://cdn.mcauto-images-production.sendgrid.net/1cb843b093c2393c/05c5c78f-9dc9-4eb9-87ca-f81fdf2a896e/180x198.jpg";
                if (Seguradora.ToUpper().Contains("HDI")) return "http://cdn.mcauto-images-production.sendgrid.net/1cb843b093c2393c/4919495d-4f91-4906-8fd7-4f568a4f4069/180x180.png";
                if (Seguradora.ToUpper().Contains("LIBERTY")) return "http://cdn.mcauto-images-production.sendgrid.net/1cb843b093c2393c/a956ce7a-f06a-4e9f-a4f4-41620b17172e/180x191.jpg";
                if (Seguradora.ToUpper().Contains("MSIG")) return "http://cdn.mcauto-images-production.sendgrid.net/1cb843b093c2393c/4634ff55-d673-4ea5-9ba6-e893e4d95769/180x180.jpg";
                if (Seguradora.ToUpper().Contains("PORTO")) return "http://cdn.mcauto-images-production.sendgrid.net/1cb843b093c2393c/3f6ac004-095e-4a28-a64f-ce7976480f78/180x180.png";
                if (Seguradora.ToUpper().Contains("SOMPO")) return "http://cdn.mcauto-images-production.sendgrid.net/1cb843b093c2393c/2ecc5819-2c02-4d15-94b9-13ecab33cd58/180x180.png";
                if (Seguradora.ToUpper().Contains("SULA")) return "http://cdn.mcauto-images-production.sendgrid.net/1cb843b093c2393c/cbc0d3a9-9d3b-4f8d-9f46-f518e4472a77/180x165.jpg";
                if (Seguradora.ToUpper().Contains("SUHAI")) return "http://cdn.mcauto-images-production.sendgrid.net/1cb843b093c2393c/66a06d77-20f8-47a6-a6e4-1dac2c6f7d0e/180x180.png";
                if (Seguradora.ToUpper().Contains("ZURICH")) return "http://cdn.mcauto-images-production.sendgrid.net/1cb843b093c2393c/985a4ec0-50fd-4eae-b447-4ac35b81e0f3/140x128.jpg";
                if (Seguradora.ToUpper().Contains("ITURAN")) return "http://cdn.mcauto-images-production.sendgrid.net/1cb843b093c2393c/f4ee36ef-785e-483c-8b55-8bc444b8a8a8/180x180.jpg";
                if (Seguradora.ToUpper().Contains("ALLIANZ")) return "http://cdn.mcauto-images-production.sendgrid.net/1cb843b093c2393c/f9fb5c21-0d56-4730-844f-62a9f89fef90/257x193.png";
                if (Seguradora.ToUpper().Contains("TOKIO")) return "http://cdn.mcauto-images-production.sendgrid.net/1cb843b093c2393c/9a3be7e1-b4f4-4e32-80e1-a64a85b4adac/300x300.jpg";
                if (Seguradora.ToUpper().Contains("MITSUI")) return "http://cdn.mcauto-images-production.sendgrid.net/1cb843b093c2393c/4634ff55-d673-4ea5-9ba6-e893e4d95769/180x180.jpg";
                return "INDEFINIDO";
            }
        }
        /// <summary>
        /// Lower-case key per insurer, with INDEFINIDO when no token matches. Two different tokens
        /// in this chain yield the same key, so both spellings resolve to one value.
        /// </summary>
        public string IdReplaceEmail
        {
            get
            {
                if (Seguradora.ToUpper().Contains("AZUL")) return "azul";
                if (Seguradora.ToUpper().Contains("ALIRO")) return "aliro";
                if (Seguradora.ToUpper().Contains("BRADESCO")) return "bradesco";
                if (Seguradora.ToUpper().Contains("HDI")) return "hdi";
                if (Seguradora.ToUpper().Contains("LIBERTY")) return "liberty";
                if (Seguradora.ToUpper().Contains("MSIG")) return "msig";
                if (Seguradora.ToUpper().Contains("PORTO")) return "portoSeguro";
                if (Seguradora.ToUpper().Contains("SOMPO")) return "sompo";
                if (Seguradora.ToUpper().Contains("SULA")) return "sulAmerica";
                if (Seguradora.ToUpper().Contains("SUHAI")) return "suhai";
                if (Seguradora.ToUpper().Contains("ZURICH")) return "zurich";
                if (Seguradora.ToUpper().Contains("ITURAN")) return "ituran";
                if (Seguradora.ToUpper().Contains("ALLIANZ")) return "allianz";
                if (Seguradora.ToUpper().Contains("TOKIO")) return "tokio";
                if (Seguradora.ToUpper().Contains("MITSUI")) return "msig";
                return "INDEFINIDO";
            }
        }
       
        /// <summary>
        /// Normalizes Preco into text such as "R$ 1.234,56". Currency symbols are removed, the rest
        /// is split on single spaces, and only positions 0 to 2 are scanned. A token made only of
        /// digits, dots and commas is kept, and tokens with letters are skipped. Null or empty
        /// Preco gives "", and a Preco with no numeric token gives "R$ ".
        /// </summary>
        public string ValorAVista
        {
            get
            {
                if (string.IsNullOrEmpty(Preco)) return "";
                string Valor = "R$ ";

                // Split on ' ' keeps empty entries: "R$ 1.234,56" becomes " 1.234,56" and then
                // ["", "1.234,56"]. Positions count those empty entries, so the limit below is a
                // position, not a count of numeric tokens.
                var w = Preco?.Replace("R$", string.Empty).Replace("$", string.Empty).Split(' ');
                for (int i = 0; i < w.Length; i++)
                {
                    if (!string.IsNullOrEmpty(w[i]))
                    {
                        // Anything from position 3 on is ignored, even if it is numeric.
                        if (i >= 3)
                        {
                            break;
                        }
                        else
                        {
                            // Separators are stripped before the digit test, so "1.234,56" is
                            // tested as "123456".
                            if (w[i].Replace(",", string.Empty).Replace(".", string.Empty).All(char.IsNumber))
                            {
                                // A token that already ends in a comma and two digits is taken
                                // whole and ends the scan. Trace for "R$ 1.234,56": position 1
                                // holds "1.234,56", the part after its comma has length 2, so the
                                // result is "R$ 1.234,56".
                                if (IsCompletedPrice(w[i]))
                                {
                                    Valor += w[i];
                                    break;
                                }

                                // Otherwise the amount arrives split across tokens: commas are
                                // dropped and dots kept as thousands marks. Trace for "R$ 1.234
                                // 56": position 1 appends "1.234", then position 2 appends ",56"
                                // with its dots removed, giving "R$ 1.234,56".
                                var splitted = w[i].Replace(",", string.Empty).TrimStart().TrimEnd();
                                // Only a token at position 2 is treated as the cents part and gets
                                // the leading comma; a numeric token at position 0 or 1 is
                                // appended with no separator.
                                if (i == 2)
                                {
                                    Valor += $",{splitted.Replace(".", string.Empty)}";
                                }
                                else Valor += splitted;
                            }
                        }
                    }
                }
                return Valor;
            }
        }
        public DateTime DataExpiracao { get; set; }
        /// <summary>
        /// DateTime comparison ignores Kind, so DataExpiracao must hold a UTC time for this flag to
        /// be accurate; the result can change between two reads of the same object.
        /// </summary>
        public bool Expirada { get => DataExpiracao < DateTime.UtcNow; }

        /// <summary>
        /// True when the token has a comma and exactly two characters after its first comma.
        /// "1.234,56" passes; "12,5" fails with one character, and "1,234,56" fails because the
        /// part after the first comma is "234". Indexing [1] cannot go out of range, because
        /// Contains(",") is tested first.
        /// </summary>
        private bool IsCompletedPrice(string word) => word.Contains(",") && ((word.Trim()?.Split(',')[1])?.Length == 2);


        /// <summary>
        /// The four Eh* flags test the fixed keys built by FormasPagamentoPadrao: 1 credit card, 2
        /// boleto, 3 account debit, 4 the card offered only to the first case group there. Each
        /// flag rebuilds that dictionary on every read.
        /// </summary>
        public bool EhCredito => FormasPagamentoPadrao.ContainsKey(1);
        public bool EhBoleto => FormasPagamentoPadrao.ContainsKey(2);
        public bool EhDebito => FormasPagamentoPadrao.ContainsKey(3);
        public bool EhCartaoPorto => FormasPagamentoPadrao.ContainsKey(4);
        /// <summary>
        /// Always empty; nothing in this class records a chosen payment method.
        /// </summary>
        public string FormaPagamento => "";

        /// <summary>
        /// Builds a new dictionary on every read, switching on SeguradoraEnum. Every member with a
        /// case gets keys 1 and 2, all except the last-but-one group add 3, and only the first
        /// group adds 4. Members with no case, such as NaoImplementada, get an empty dictionary, so
        /// every Eh* flag is false for them.
        /// </summary>
        public IDictionary<int, string> FormasPagamentoPadrao
        {
            get
            {
                var list = new Dictionary<int, string>();
                switch (SeguradoraEnum)
                {
                    case SeguradoraEnum.Azul:
                    case SeguradoraEnum.Porto:
                    case SeguradoraEnum.ITAU:
                        list.Add(1, "Cartão de Crédito");
                        list.Add(2, "Boleto");
                        list.Add(3, "Débito em Conta");
                        list.Add(4, "Cartão Porto");
                        break;
                    case SeguradoraEnum.BRADESCO:
                        list.Add(1, "Cartão de Crédito");
                        list.Add(2, "Boleto");
                        list.Add(3, "Débito em Conta");
                        break;
                    case SeguradoraEnum.SOMPO:
                        list.Add(1, "Cartão de Crédito");
                        list.Add(2, "Boleto");
                        list.Add(3, "Débito em Conta");
                        break;
                    case SeguradoraEnum.HDI:
                        list.Add(1, "Cartão de Crédito");
                        list.Add(2, "Boleto");
                        list.Add(3, "Débito em Conta");
                        break;
                    case SeguradoraEnum.TOKIO:
                        list.Add(1, "Cartão de Crédito");
                        list.Add(2, "Boleto");
                        list.Add(3, "Débito em Conta");
                        break;
                    case SeguradoraEnum.LIBERTY:
                    case SeguradoraEnum.ALIRO:
                        list.Add(1, "Cartão de Crédito");
                        list.Add(2, "Boleto");
                        list.Add(3, "Débito em Conta");
                        break;
                    case SeguradoraEnum.MAPFRE:
                        list.Add(1, "Cartão de Crédito");
                        list.Add(2, "Boleto");
                        list.Add(3, "Débito em Conta");
                        break;
                    case SeguradoraEnum.ALLIANZ:
                    case SeguradoraEnum.Sulamerica:
                        list.Add(1, "Cartão de Crédito");
                        list.Add(2, "Boleto");
                        list.Add(3, "Débito em Conta");
                        break;
                    // This group gets only credit card and boleto, so EhDebito is false for it.
                    case SeguradoraEnum.SUHAI:
                    case SeguradoraEnum.ITURAN:
                        list.Add(1, "Cartão de Crédito");
                        list.Add(2, "Boleto");
                        break;

                    case SeguradoraEnum.ZURICH:
                        list.Add(1, "Cartão de Crédito");
                        list.Add(2, "Boleto");
                        list.Add(3, "Débito em Conta");
                        break;
                }
                return list;
            }
        }
        /// <summary>
        /// Maps Seguradora to an enum member by the first matching token. The check order differs
        /// from the other chains, so a name holding two tokens can resolve here differently than in
        /// LogoSeguradora or IdSeguradora. Two distinct tokens map to the same member.
        /// </summary>
        public SeguradoraEnum SeguradoraEnum
        {
            get
            {
                if (Seguradora.ToUpper().Contains("AZUL")) return SeguradoraEnum.Azul;
                if (Seguradora.ToUpper().Contains("ALIRO")) return SeguradoraEnum.ALIRO;
                if (Seguradora.ToUpper().Contains("BRADESCO")) return SeguradoraEnum.BRADESCO;
                if (Seguradora.ToUpper().Contains("HDI")) return SeguradoraEnum.HDI;
                if (Seguradora.ToUpper().Contains("LIBERTY")) return SeguradoraEnum.LIBERTY;
                if (Seguradora.ToUpper().Contains("PORTO")) return SeguradoraEnum.Porto;
                if (Seguradora.ToUpper().Contains("SOMPO")) return SeguradoraEnum.SOMPO;
                if (Seguradora.ToUpper().Contains("SUHAI")) return SeguradoraEnum.SUHAI;
                if (Seguradora.ToUpper().Contains("ALLIANZ")) return SeguradoraEnum.ALLIANZ;
                if (Seguradora.ToUpper().Contains("TOKIO")) return SeguradoraEnum.TOKIO;
                if (Seguradora.ToUpper().Contains("MAPFRE")) return SeguradoraEnum.MAPFRE;
                if (Seguradora.ToUpper().Contains("MSIG")) return SeguradoraEnum.Mitsui;
                if (Seguradora.ToUpper().Contains("SULA")) return SeguradoraEnum.Sulamerica;
                if (Seguradora.ToUpper().Contains("MITSUI")) return SeguradoraEnum.Mitsui;
                if (Seguradora.ToUpper().Contains("ZURICH")) return SeguradoraEnum.ZURICH;
                if (Seguradora.ToUpper().Contains("ITURAN")) return SeguradoraEnum.ITURAN;
                // Checked last because ITA is a short substring: a name reaches this check only
                // when no other token matched. Anything left over gives NaoImplementada.
                if (Seguradora.ToUpper().Contains("ITA")) return SeguradoraEnum.ITAU;
                return SeguradoraEnum.NaoImplementada;
            }
        }
        /// <summary>
        /// Numeric key of the insurer, returned as a string. An insurer without a key, such as
        /// ITAU, ITURAN or NaoImplementada, gets "".
        /// </summary>
        public string GetKeySeguradora()
        {
            // The key follows whichever member SeguradoraEnum resolves, so a name that contains
            // two tokens gets the key of the one that property checks first.
            switch (SeguradoraEnum)
            {
                case SeguradoraEnum.Azul:
                    return "4";
                case SeguradoraEnum.Porto:
                    return "2";
                case SeguradoraEnum.SUHAI:
                    return "28";
                case SeguradoraEnum.BRADESCO:
                    return "9";
                case SeguradoraEnum.SOMPO:
                    return "10";
                case SeguradoraEnum.HDI:
                    return "5";
                case SeguradoraEnum.TOKIO:
                    return "15";
                case SeguradoraEnum.LIBERTY:
                    return "7";
                case SeguradoraEnum.ALIRO:
                    return "30";
                case SeguradoraEnum.MAPFRE:
                    return "1";
                case SeguradoraEnum.ALLIANZ:
                    return "6";
                case SeguradoraEnum.Mitsui:
                    return "8";
                case SeguradoraEnum.Sulamerica:
                    return "14";
                case SeguradoraEnum.ZURICH:
                    return "17";
                default:
                    return "";
            }
        }
        /// <summary>
        /// Sets Seguradora to a token that SeguradoraEnum recognizes, so each key listed here
        /// round-trips through GetKeySeguradora. A key not listed, including "14", which
        /// GetKeySeguradora can return, leaves Seguradora as it was instead of clearing it.
        /// </summary>
        public void SetSeguradoraByKey(string key)
        {
            if (key == "4") Seguradora = "AZUL";
            if (key == "2") Seguradora = "PORTO";
            if (key == "28") Seguradora = "SUHAI";
            if (key == "9") Seguradora = "BRADESCO";
            if (key == "10") Seguradora = "SOMPO";
            if (key == "5") Seguradora = "HDI";
            if (key == "15") Seguradora = "TOKIO";
            if (key == "7") Seguradora = "LIBERTY";
            if (key == "30") Seguradora = "ALIRO";
            if (key == "1") Seguradora = "MAPFRE";
            if (key == "6") Seguradora = "ALLIANZ";
            if (key == "8") Seguradora = "MITSUI";
            if (key == "17") Seguradora = "ZURICH";
        }
        /// <summary>
        /// Parses ValorAVista with pt-BR rules, where the dot groups thousands and the comma marks
        /// decimals: "R$ 1.234,56" becomes 1234.56. Null, empty or symbol-only text gives 0 instead
        /// of throwing. Each read reparses Preco, and the Parcelas* getters read this property
        /// several times for each entry.
        /// </summary>
        public decimal ValorAhVistaConvertido
        {
            get
            {
                if (string.IsNullOrEmpty(ValorAVista) || string.IsNullOrWhiteSpace(ValorAVista.Replace("R$", string.Empty))) return 0;
                // Convert.ToDecimal throws a FormatException when the remaining text is not a
                // valid pt-BR number.
                return Convert.ToDecimal(ValorAVista.Replace("R$", string.Empty), CultureInfo.GetCultureInfo("pt-BR"));
            }
        }
        /// <summary>
        /// Credit-card table: the key is the number of installments and the value is the amount of
        /// each one. Plain entries divide the cash price. Later entries first add a percentage rate
        /// to the whole price, then divide. Math.Round to two places uses banker's rounding by
        /// default. Members with no case get an empty dictionary.
        /// </summary>
        public IDictionary<int, decimal> ParcelasCartaoDeCredito
        {
            get
            {
                var list = new Dictionary<int, decimal>();

                switch (SeguradoraEnum)
                {
                    case SeguradoraEnum.Azul:
                    case SeguradoraEnum.Porto:
                    case SeguradoraEnum.ITAU:
                        // Indexes 1 to 6 divide the price with no rate. Example for a price of
                        // 1000: 3 installments give 333.33.
                        for (int i = 1; i < 7; i++) list.Add(i, Math.Round(ValorAhVistaConvertido / i, 2));
                        for (int i = 7; i < 11; i++)
                        {
                            var taxa = new decimal(1);
                            if (i == 7) taxa = new decimal(7.91);
                            if (i == 8) taxa = new decimal(13.03);
                            if (i == 9) taxa = new decimal(14.98);
                            if (i == 10) taxa = new decimal(16.95);
                            // Example for a price of 1000 at 7 installments: 1000 plus 7.91% is
                            // 1079.10, divided by 7 is 154.157..., rounded to 154.16.
                            list.Add(i, Math.Round((ValorAhVistaConvertido + ((taxa / 100) * ValorAhVistaConvertido)) / i, 2));
                        }
                        break;
                    case SeguradoraEnum.BRADESCO:
                    case SeguradoraEnum.ZURICH:
                        for (int i = 1; i < 11; i++) list.Add(i, Math.Round(ValorAhVistaConvertido / i, 2));
                        break;
                    case SeguradoraEnum.SOMPO:
                        for (int i = 1; i < 11; i++) list.Add(i, Math.Round(ValorAhVistaConvertido / i, 2));
                        break;
                    case SeguradoraEnum.HDI:
                        for (int i = 1; i < 11; i++) list.Add(i, Math.Round(ValorAhVistaConvertido / i, 2));
                        break;
                    case SeguradoraEnum.TOKIO:
                        // These two groups go up to 12 installments with no rate; the other cases
                        // with a plain loop stop at 10.
                        for (int i = 1; i < 13; i++) list.Add(i, Math.Round(ValorAhVistaConvertido / i, 2));
                        break;
                    case SeguradoraEnum.LIBERTY:
                    case SeguradoraEnum.ALIRO:
                    case SeguradoraEnum.ITURAN:
                        for (int i = 1; i < 13; i++) list.Add(i, Math.Round(ValorAhVistaConvertido / i, 2));
                        break;
                    case SeguradoraEnum.MAPFRE:
                        for (int i = 1; i < 11; i++) list.Add(i, Math.Round(ValorAhVistaConvertido / i, 2));
                        break;
                    case SeguradoraEnum.ALLIANZ:
                        for (int i = 1; i < 11; i++) list.Add(i, Math.Round(ValorAhVistaConvertido / i, 2));
                        break;
                    case SeguradoraEnum.SUHAI:
                        // Only installments 1 to 3 are plain here; 4 to 12 each add their own rate
                        // from the table below. Example for a price of 1000 at 4: 1056.60 / 4 =
                        // 264.15.
                        for (int i = 1; i < 4; i++) list.Add(i, Math.Round(ValorAhVistaConvertido / i, 2));
                        for (int i = 4; i < 13; i++)
                        {
                            decimal taxa = 1;
                            if (i == 4) taxa = new decimal(5.66);
                            if (i == 5) taxa = new decimal(7.99);
                            if (i == 6) taxa = new decimal(11.32);
                            if (i == 7) taxa = new decimal(13.68);
                            if (i == 8) taxa = new decimal(17.88);
                            if (i == 9) taxa = new decimal(20.59);
                            if (i == 10) taxa = new decimal(23.34);
                            if (i == 11) taxa = new decimal(26.12);
                            if (i == 12) taxa = new decimal(28.94);
                            list.Add(i, Math.Round((ValorAhVistaConvertido + ((taxa / 100) * ValorAhVistaConvertido)) / i, 2));
                        }
                        break;

                }
                return list;
            }
        }
        /// <summary>
        /// Account-debit table, built the same way as the credit-card one: the key is the
        /// installment count and the value is the amount of each. Only one case adds rates. Members
        /// with no case get an empty dictionary.
        /// </summary>
        public IDictionary<int, decimal> ParcelasDebito
        {
            get
            {
                var list = new Dictionary<int, decimal>();

                switch (SeguradoraEnum)
                {
                    case SeguradoraEnum.Azul:
                    case SeguradoraEnum.Porto:
                        for (int i = 1; i < 7; i++) list.Add(i, Math.Round(ValorAhVistaConvertido / i, 2));
                        break;
                    case SeguradoraEnum.BRADESCO:
                        for (int i = 1; i < 7; i++) list.Add(i, Math.Round(ValorAhVistaConvertido / i, 2));
                        break;
                    case SeguradoraEnum.ZURICH:
                        for (int i = 1; i < 11; i++) list.Add(i, Math.Round(ValorAhVistaConvertido / i, 2));
                        break;
                    case SeguradoraEnum.SOMPO:
                        for (int i = 1; i < 7; i++) list.Add(i, Math.Round(ValorAhVistaConvertido / i, 2));
                        break;
                    case SeguradoraEnum.HDI:
                        for (int i = 1; i < 7; i++) list.Add(i, Math.Round(ValorAhVistaConvertido / i, 2));
                        break;
                    case SeguradoraEnum.TOKIO:
                        // Installments 1 to 5 are plain, matching
                        // NumeroParcelaSemJurosDebitoEmConta of 5 for this case; 6 to 12 add a
                        // rate. Example for a price of 1000 at 6: 1038.00 / 6 = 173.00.
                        for (int i = 1; i < 6; i++) list.Add(i, Math.Round(ValorAhVistaConvertido / i, 2));
                        for (int i = 6; i < 13; i++)
                        {
                            var taxa = new decimal(1);
                            if (i == 6) taxa = new decimal(3.8);
                            if (i == 7) taxa = new decimal(9.10);
                            if (i == 8) taxa = new decimal(10.60);
                            if (i == 9) taxa = new decimal(14.30);
                            if (i == 10) taxa = new decimal(18.50);
                            if (i == 11) taxa = new decimal(20.70);
                            if (i == 12) taxa = new decimal(22.90);
                            list.Add(i, Math.Round((ValorAhVistaConvertido + ((taxa / 100) * ValorAhVistaConvertido)) / i, 2));
                        }

                        break;
                    case SeguradoraEnum.LIBERTY:
                    case SeguradoraEnum.ALIRO:
                        for (int i = 1; i < 7; i++) list.Add(i, Math.Round(ValorAhVistaConvertido / i, 2));
                        break;
                    case SeguradoraEnum.MAPFRE:
                        for (int i = 1; i < 11; i++) list.Add(i, Math.Round(ValorAhVistaConvertido / i, 2));
                        break;
                    case SeguradoraEnum.ALLIANZ:
                        for (int i = 1; i < 11; i++) list.Add(i, Math.Round(ValorAhVistaConvertido / i, 2));
                        break;
                    case SeguradoraEnum.ITURAN:
                        for (int i = 1; i < 13; i++) list.Add(i, Math.Round(ValorAhVistaConvertido / i, 2));
                        break;
                }
                return list;
            }

        }
        /// <summary>
        /// Store-card table, built only for the two members in the case below. Unlike the other
        /// tables it subtracts: a fixed 5% discount comes off the price before dividing, for all 12
        /// entries. Example for a price of 1000 over 12: 950 / 12 = 79.1666..., rounded to 79.17.
        /// Other members get an empty dictionary.
        /// </summary>
        public IDictionary<int, decimal> ParcelasCartaoPorto
        {
            get
            {
                var taxa = new decimal(5);
                var list = new Dictionary<int, decimal>();
                switch (SeguradoraEnum)
                {
                    case SeguradoraEnum.Porto:
                    case SeguradoraEnum.Azul:
                        for (int i = 1; i < 13; i++) list.Add(i, Math.Round((ValorAhVistaConvertido - ((taxa / 100) * ValorAhVistaConvertido)) / i, 2));
                        break;
                }
                return list;
            }
        }
        /// <summary>
        /// Boleto table. Key 1, holding the full rounded price, is always present, even when the
        /// price parses to 0. More keys are added only when LiberarPagamentoBoleto is true and the
        /// member's case adds them.
        /// </summary>
        public IDictionary<int, decimal> ParcelasBoleto
        {
            get
            {
                var list = new Dictionary<int, decimal> { { 1, Math.Round(ValorAhVistaConvertido, 2) } };
                if (LiberarPagamentoBoleto)
                {
                    switch (SeguradoraEnum)
                    {
                        case SeguradoraEnum.Azul:
                        case SeguradoraEnum.Porto:
                            // Installments 2 to 11 each add their own rate, and a later case
                            // repeats this same table. Example for a price of 1000 at 2: 1024.70 /
                            // 2 = 512.35.
                            for (int i = 2; i < 12; i++)
                            {
                                var taxa = new decimal(1);
                                if (i == 2) taxa = new decimal(2.47);
                                if (i == 3) taxa = new decimal(5.00);
                                if (i == 4) taxa = new decimal(7.49);
                                if (i == 5) taxa = new decimal(9.92);
                                if (i == 6) taxa = new decimal(12.39);
                                if (i == 7) taxa = new decimal(14.88);
                                if (i == 8) taxa = new decimal(18.16);
                                if (i == 9) taxa = new decimal(20.89);
                                if (i == 10) taxa = new decimal(23.70);
                                if (i == 11) taxa = new decimal(26.52);

                                list.Add(i, Math.Round((ValorAhVistaConvertido + ((taxa / 100) * ValorAhVistaConvertido)) / i, 2));
                            }
                            break;
                        case SeguradoraEnum.SUHAI:
                            // Installments 2 and 3 are plain; 4 to 12 use the same rates as this
                            // member's credit-card entries.
                            for (int i = 2; i < 4; i++) list.Add(i, Math.Round(ValorAhVistaConvertido / i, 2));
                            for (int i = 4; i < 13; i++)
                            {
                                decimal taxa = 1;
                                if (i == 4) taxa = new decimal(5.66);
                                if (i == 5) taxa = new decimal(7.99);
                                if (i == 6) taxa = new decimal(11.32);
                                if (i == 7) taxa = new decimal(13.68);
                                if (i == 8) taxa = new decimal(17.88);
                                if (i == 9) taxa = new decimal(20.59);
                                if (i == 10) taxa = new decimal(23.34);
                                if (i == 11) taxa = new decimal(26.12);
                                if (i == 12) taxa = new decimal(28.94);
                                list.Add(i, Math.Round((ValorAhVistaConvertido + ((taxa / 100) * ValorAhVistaConvertido)) / i, 2));
                            }
                            break;
                        // Plain division up to 5 installments, with no rate added.
                        case SeguradoraEnum.ZURICH:
                            for (int i = 2; i < 6; i++) list.Add(i, Math.Round(ValorAhVistaConvertido / i, 2));
                            break;
                        // These cases, like the empty group further down and every member with no
                        // case, leave only key 1 even when LiberarPagamentoBoleto is true.
                        case SeguradoraEnum.BRADESCO:
                        case SeguradoraEnum.SOMPO:
                            break;
                        case SeguradoraEnum.HDI:
                            // Installments 2 to 10 each add their own rate. Example for a price of
                            // 1000 at 5: 1108.00 / 5 = 221.60.
                            for (int i = 2; i < 11; i++)
                            {
                                decimal taxa = 1;
                                if (i == 2) taxa = new decimal(2.23);
                                if (i == 3) taxa = new decimal(4.43);
                                if (i == 4) taxa = new decimal(6.70);
                                if (i == 5) taxa = new decimal(10.80);
                                if (i == 6) taxa = new decimal(13.21);
                                if (i == 7) taxa = new decimal(14.40);
                                if (i == 8) taxa = new decimal(16.11);
                                if (i == 9) taxa = new decimal(17.09);
                                if (i == 10) taxa = new decimal(18.03);
                                list.Add(i, Math.Round((ValorAhVistaConvertido + ((taxa / 100) * ValorAhVistaConvertido)) / i, 2));
                            }
                            break;
                        case SeguradoraEnum.ITAU:
                            for (int i = 2; i < 12; i++)
                            {
                                var taxa = new decimal(1);
                                if (i == 2) taxa = new decimal(2.47);
                                if (i == 3) taxa = new decimal(5.00);
                                if (i == 4) taxa = new decimal(7.49);
                                if (i == 5) taxa = new decimal(9.92);
                                if (i == 6) taxa = new decimal(12.39);
                                if (i == 7) taxa = new decimal(14.88);
                                if (i == 8) taxa = new decimal(18.16);
                                if (i == 9) taxa = new decimal(20.89);
                                if (i == 10) taxa = new decimal(23.70);
                                if (i == 11) taxa = new decimal(26.52);

                                list.Add(i, Math.Round((ValorAhVistaConvertido + ((taxa / 100) * ValorAhVistaConvertido)) / i, 2));
                            }
                            break;
                        case SeguradoraEnum.TOKIO:
                        case SeguradoraEnum.LIBERTY:
                        case SeguradoraEnum.ALIRO:
                        case SeguradoraEnum.MAPFRE:
                        case SeguradoraEnum.ALLIANZ:
                            break;
                    }
                }
                return list;
            }
        }
        /// <summary>
        /// Constant 1 for every member, regardless of LiberarPagamentoBoleto and of the rows
        /// ParcelasBoleto builds.
        /// </summary>
        public int NumeroParcelaSemJurosBoleto => 1;
        /// <summary>
        /// Count of interest-free debit installments; a member with no case gives 0. For each
        /// member listed, the value equals the highest key in its ParcelasDebito table, or the last
        /// plain key when rates follow.
        /// </summary>
        public int NumeroParcelaSemJurosDebitoEmConta
        {
            get
            {
                switch (SeguradoraEnum)
                {
                    case SeguradoraEnum.Azul:
                    case SeguradoraEnum.Porto: return 6;
                    case SeguradoraEnum.SUHAI: return 0;
                    case SeguradoraEnum.BRADESCO: return 6;
                    case SeguradoraEnum.ZURICH: return 10;
                    case SeguradoraEnum.SOMPO: return 6;
                    case SeguradoraEnum.HDI: return 6;
                    case SeguradoraEnum.TOKIO: return 5;
                    case SeguradoraEnum.LIBERTY: return 6;
                    case SeguradoraEnum.ALIRO: return 6;
                    case SeguradoraEnum.MAPFRE: return 10;
                    case SeguradoraEnum.ALLIANZ: return 10;
                    case SeguradoraEnum.ITURAN: return 12;
                    default: return 0;
                }
            }
        }

        /// <summary>
        /// Count of interest-free credit installments. For each member listed, the value equals the
        /// last installment that ParcelasCartaoDeCredito divides without a rate, for example 3
        /// where rates start at 4. A member with no case gives 0.
        /// </summary>
        public int NumeroParcelaSemJurosCartaoDeCredito
        {
            get
            {
                switch (SeguradoraEnum)
                {
                    case SeguradoraEnum.Azul:
                    case SeguradoraEnum.Porto: return 6;
                    case SeguradoraEnum.SUHAI: return 3;
                    case SeguradoraEnum.BRADESCO: return 10;
                    case SeguradoraEnum.SOMPO: return 10;
                    case SeguradoraEnum.HDI: return 10;
                    case SeguradoraEnum.TOKIO: return 12;
                    case SeguradoraEnum.LIBERTY: return 12;
                    case SeguradoraEnum.ALIRO: return 12;
                    case SeguradoraEnum.MAPFRE: return 10;
                    case SeguradoraEnum.ALLIANZ: return 10;
                    case SeguradoraEnum.ZURICH: return 10;
                    case SeguradoraEnum.ITURAN: return 12;
                    default: return 0;
                }
            }
        }
        /// <summary>
        /// 10 for the two members that have a store-card table and 0 for all others; this is a
        /// fixed figure, not read from ParcelasCartaoPorto.
        /// </summary>
        public int NumeroParcelaSemJurosCartaoPorto
        {
            get
            {
                switch (SeguradoraEnum)
                {
                    case SeguradoraEnum.Azul:
                    case SeguradoraEnum.Porto: return 10;
                    default: return 0;
                }
            }
        }
        /// <summary>
        /// The only insurer getter that accepts null or empty Seguradora, returning a generic
        /// label. A name matching no token is returned exactly as stored instead of INDEFINIDO.
        /// </summary>
        public string NomeSeguradora
        {
            get
            {
                if (string.IsNullOrEmpty(Seguradora)) return "Seguradora";
                if (Seguradora.ToUpper().Contains("AZUL")) return "Azul Seguros";
                if (Seguradora.ToUpper().Contains("ALIRO")) return "Aliro Seguros";
                if (Seguradora.ToUpper().Contains("BRADESCO")) return "Bradesco Seguros";
                if (Seguradora.ToUpper().Contains("HDI")) return "HDI Seguros";
                if (Seguradora.ToUpper().Contains("LIBERTY")) return "Liberty Seguros";
                if (Seguradora.ToUpper().Contains("MSIG")) return "Mitsui Sumitomo Seguros";
                if (Seguradora.ToUpper().Contains("PORTO")) return "Porto Seguro";
                if (Seguradora.ToUpper().Contains("SOMPO")) return "Sompo Seguros";
                if (Seguradora.ToUpper().Contains("SULA")) return "Sulamerica Seguros";
                if (Seguradora.ToUpper().Contains("SUHAI")) return "Suhai Seguradora";
                if (Seguradora.ToUpper().Contains("ZURICH")) return "Zurich Seguros";
                if (Seguradora.ToUpper().Contains("ITURAN")) return "Ituran Seguros";
                if (Seguradora.ToUpper().Contains("ALLIANZ")) return "Allianz Seguros";
                if (Seguradora.ToUpper().Contains("TOKIO")) return "Seguradora Tokio Marine";
                if (Seguradora.ToUpper().Contains("MAPFRE")) return "Mapfre Seguros";
                if (Seguradora.ToUpper().Contains("MITSUI")) return "Mitsui";
                return Seguradora;
            }
        }
        /// <summary>
        /// Only some tokens get their own label here, and two of them share one combined label.
        /// Every other name falls through to IdSeguradora, which gives its upper-case id or
        /// INDEFINIDO.
        /// </summary>
        public string NomeSeguradoraRelacaoBanco
        {
            get
            {
                if (Seguradora.ToUpper().Contains("AZUL")) return "Azul";
                if (Seguradora.ToUpper().Contains("ALIRO")) return "Liberty-Aliro";
                if (Seguradora.ToUpper().Contains("HDI")) return "HDI";
                if (Seguradora.ToUpper().Contains("LIBERTY")) return "Liberty-Aliro";
                if (Seguradora.ToUpper().Contains("PORTO")) return "PortoSeguro";
                if (Seguradora.ToUpper().Contains("SOMPO")) return "Sompo";
                if (Seguradora.ToUpper().Contains("ALLIANZ")) return "Allianz";
                if (Seguradora.ToUpper().Contains("TOKIO")) return "Tokio";
                if (Seguradora.ToUpper().Contains("MAPFRE")) return "Mapfre";
                return IdSeguradora;
            }
        }
    }
}
