/// <summary>
/// Contract for objects that expose a settable interactable flag and a settable float health value.
/// </summary>
public interface IBuilding
{
    bool interactable { get; set; }
    float health { get; set; }
}
