/*
 * Holds a ball skin's mesh and the particle systems that run only while the ball is moving, and
 * can turn the skin into a UI display.
 */
using UnityEngine;

public class PlayerDecoration : MonoBehaviour
{
    public GameObject meshObject;
    public ParticleSystem[] turnOffWhenStopped;

    /// <summary>
    /// Moves only the mesh onto the UI layer and deactivates the object of each child particle
    /// system.
    /// </summary>
    public void ChangeToUI()
    {
        int layer = LayerMask.NameToLayer("UI");
        meshObject.layer = layer;

        ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();

        foreach (ParticleSystem part in particles)
        {
            part.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// True plays and false stops each system in turnOffWhenStopped.
    /// </summary>
    public void SetOnlyInMotionParticles(bool val)
    {
        if (val)
        {
            foreach(ParticleSystem p in turnOffWhenStopped)
            {
                p.Play();
            }
        }
        else
        {
            foreach (ParticleSystem p in turnOffWhenStopped)
            {
                p.Stop();
            }
        }

        
    }
}
