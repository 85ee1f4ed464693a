/// <summary>
/// An object that the panorama and 3D controllers start when their ray hits it.
/// </summary>
public interface IPanoramaInteract
{
    void ActivateInteraction();
}
