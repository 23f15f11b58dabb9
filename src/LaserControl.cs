using UnityEngine;

/// <summary>
/// Shows the laser beam while the laser button is held, once the game enables the laser.
/// </summary>
public class LaserControl : MonoBehaviour
{
    // Hidden child holding the grabbed sphere.
    [SerializeField] private GameObject beam;

    private bool enableLaser;

    /// <summary>
    /// False in menus, the first half second of play and at the level's end; the beam hides at once.
    /// </summary>
    public bool EnableLaser
    {
        get { return enableLaser; }
        set
        {
            enableLaser = value;

            if (!enableLaser)
            {
                beam.SetActive(false);
            }
        }
    }

    public void ShowBeam(bool visible)
    {
        beam.SetActive(visible && enableLaser);
    }
}
