using UnityEngine;

/// <summary>
/// A 2D particle effect made of the ParticleSystems under this object.
/// </summary>
public class Particle2DSystem : MonoBehaviour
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
