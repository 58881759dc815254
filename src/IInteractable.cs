/// <summary>
/// Something the player interactor can point at and press F on.
/// </summary>
public interface IInteractable
{
    bool CanInteract();
    void OnHover();
    void OnPress();
}
