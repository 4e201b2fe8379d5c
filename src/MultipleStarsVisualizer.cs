/*
 * Shows a star count as text over a fixed total of 10; for example, 7 becomes "7/10".
 */
using UnityEngine;

public class MultipleStarsVisualizer : MonoBehaviour
{
    [SerializeField] GameObject[] stars;
    [SerializeField] TextMesh completeLevelsCountText;

    public void StarsVisualize(int starsCount)
    {
        completeLevelsCountText.text = starsCount.ToString() + "/10";
    }
}
