using UnityEngine;

public class CollisionSound : MonoBehaviour
{
    AudioSource myAudio;
    public float soundImpact = 2f;

    void Start()
    {
        myAudio = GetComponent<AudioSource>();
    }

    //when the object collides with something hard enough a sound will play
    void OnCollisionEnter(Collision collision)
    {
        // Impact speed threshold in units per second; softer touches play nothing.
        if (collision.relativeVelocity.magnitude > soundImpact)
        {
            myAudio.Play();
        }
    }
}
