/*
 * Registers itself as the static instance, initializes money on Awake, then plays one randomly
 * picked background track on Start.
 */
using UnityEngine;
using OBTAVEL;

public class MainMenuController : MonoBehaviour
{
    public static MainMenuController Instance;

    [SerializeField] string[] BackMusic;

    private void Awake()
    {
        Instance = this;
        MoneyInitializer.MoneyInit();
    }
    // Start is called before the first frame update
    void Start()
    {
        // Integer Random.Range excludes its upper bound, so every track index is reachable.
        AudioController.PlayMusic(BackMusic[Random.Range(0, BackMusic.Length)], null);
    }
}
