/*
 * Booster pickup in the level: on start it picks its sprite from the selected journal grade; on
 * collision it reports its type to the playground, leaves its platform's booster list if a
 * platform is set, and hides itself.
 */
using UnityEngine;
using DG.Tweening;

public class Boosters : MonoBehaviour
{
    PlatformsControl platformScript;
    public PlatformsControl PlatformScript
    { set { platformScript = value; } get { return platformScript; } }

    public enum BoosterType
    {
        Magnet,Shield,Multiplier,AddPers
    }

    PlayGroundControl playGroundControl;
    // Start is called before the first frame update
    void Start()
    {
        playGroundControl = PlayGroundControl.Instance;
        SetStyle();
    }

    [SerializeField] BoosterType boosterType;
    [SerializeField] Sprite[] boosterSprites;
    [SerializeField] SpriteRenderer boosterSpriteRend;

    void SetStyle()
    {
        // The grade's enum value indexes boosterSprites, so the array needs an entry for every
        // grade.
        boosterSpriteRend.sprite = boosterSprites[(int)LevelManager.Instance.SelectJournalGrade];
    }


    public void ReactionToCollision()
    {
        playGroundControl.ReactionToBoosters(boosterType);
        if (platformScript != null)
            platformScript.RemoveBooster(gameObject);
        gameObject.SetActive(false);
    }
}
