using UnityEngine;
using Spine.Unity;

public class RandomPlanetChanger : MonoBehaviour
{
    [SerializeField] SkeletonAnimation planetAnimation;
    // Start is called before the first frame update
    void Start()
    {
        SetRandomSkin();
    }

    void SetRandomSkin()
    {
        // The integer Random.Range excludes its max, so this yields Planet1 to Planet4.
        string skinName = "Planet" + Random.Range(1, 5).ToString();
        planetAnimation.skeleton.SetSkin(skinName);
    }
}
