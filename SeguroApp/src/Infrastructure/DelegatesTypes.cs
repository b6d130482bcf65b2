/*
 * Delegate signatures used by form steps and views. They cover bool checks for validation and step
 * changes, and Task-returning navigation and refresh handlers. The void callbacks handle result
 * taps, connectivity changes, payment filters and deletion by id. RenderContentView receives the
 * index of the step to draw.
 */
using System.Threading.Tasks;

namespace SeguroApp.Infrastructure
{
    public delegate bool CheckValidation();

    public delegate bool OnChangeNextStep();

    public delegate Task GoBackToMain();

    public delegate Task OnPreviousStep();

    public delegate Task OnNextStep();

    public delegate Task OnRefreshTapped();

    public delegate void OnResultadoTapped(long perfilId, System.Guid chave);

    public delegate void OnConnectivityChanged();

    public delegate void OnFilterTapped(bool boleto, bool cartaoDeCredito, bool debito, bool cartaoPorto, bool franquiaReduzida);

    public delegate void OnDeleteTapped(long id);

    public delegate Task RenderContentView(int actualStepView);
}
