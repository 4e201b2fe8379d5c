using UnityEngine;

/// <summary>
/// Скрипт эффекта вспышки пистолета
/// </summary>
public class FireOnMenu : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
