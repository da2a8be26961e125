using UnityEngine;

/// <summary>
/// A particle effect shown on a UI canvas, made of the ParticleSystems under this object.
/// </summary>
public class Particle2DUGUI : MonoBehaviour
{
    public void Play()
    {
        gameObject.SetActive(true);
        foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
        {
            ps.Play();
        }
    }
}
