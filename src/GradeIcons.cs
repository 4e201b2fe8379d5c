/*
 * Slides a set of grade icons to a shared world Y position, either animated with a sound or
 * instantly, and leaves X and Z of each icon unchanged.
 */
using UnityEngine;
using DG.Tweening;
using OBTAVEL;

public class GradeIcons : MonoBehaviour 
{
    public static GradeIcons Instance;

    [SerializeField]
    private Transform[] gradeIcons;
    [SerializeField]
    private float yPos;
    [SerializeField]
    private float moveTime;
    [SerializeField]
    private Ease moveEase;

    private void Awake()
    {
        Instance = this;
    }

    public void ShowGradeIcons()
    {
        for (int i = 0; i < gradeIcons.Length; i++)
        {
            MoveGradeIcon(gradeIcons[i]);
        }

        AudioController.PlaySound("JournalGradeIconsShow");
    }

    private Tween MoveGradeIcon(Transform icon)
    {
        return icon.DOMoveY(yPos, moveTime).SetEase(moveEase);   
    }

    /// <summary>
    /// Snaps the icon to the same end point the MoveGradeIcon tween reaches, for when no animation
    /// is wanted.
    /// </summary>
    private void GradeIconMainState(Transform icon)
    {
        Vector3 state = new Vector3(icon.position.x, yPos, icon.position.z);
        icon.position = state;
    }

    public void MainState()
    {
        for (int i = 0; i < gradeIcons.Length; i++)
        {
            GradeIconMainState(gradeIcons[i]);
        }
    }
}
