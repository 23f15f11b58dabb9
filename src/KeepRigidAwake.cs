using UnityEngine;

// Forces the rigidbody to stay awake every frame.

public class KeepRigidAwake : MonoBehaviour
{
    /// <summary>
    /// WakeUp every frame stops physics from sleeping the body, so it always reacts to contacts and
    /// forces.
    /// </summary>
    Rigidbody _rigid;

    private void Awake()
    {
        _rigid = GetComponent<Rigidbody>();
    }

    private void Update()
    {
        _rigid.WakeUp();
    }
}
