/*
 * Holds a particle system reference; its Start and OnEnable bodies are empty.
 */
using UnityEngine;

public class Chest : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem particle;

    private void Start()
    {
        
    }

    private void OnEnable()
    {
       
    }
}
