using UnityEngine;

//Random rotation for the grabbed laser sphere
public class GrabbedShere : MonoBehaviour {

    /// <summary>
    /// A new random orientation on every physics step makes the sphere jitter at the fixed timestep
    /// rate.
    /// </summary>
    void FixedUpdate () {
        transform.rotation = Random.rotation;
    }
}
