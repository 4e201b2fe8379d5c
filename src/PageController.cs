/*
 * Turns the journal's pages through their Animators. pageNmbr is the index of the next page to
 * turn and is reset to 0 on every enable. NextPage and LeftStationAnimation turn the page at that
 * index, and BackPage returns the one before it. Each turned page is raised a little more than the
 * previous one, so the turned stack stays layered.
 */
using UnityEngine;
using DG.Tweening;

public class PageController : MonoBehaviour
{
    public static PageController Instance;

    [SerializeField]Animator[] pages;
    [SerializeField] int pageNmbr;
    [SerializeField] Material rightPadeMaterial; 
    [SerializeField] Texture[] journalGradeTexture;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        
    }

    void OnEnable()
    {
        pageNmbr = 0;
    }

    public void NextPage()
    {
        pages[pageNmbr].SetInteger("Next", 1);
        pages[pageNmbr].SetInteger("Back", 0);
        pages[pageNmbr].SetInteger("IdleLeft", 0);

        // Raises the page by 0.02 × (index + 1) after the 0.6 s delay; for example, page 2 goes up
        // by 0.06.
        float newYPos = pages[pageNmbr].transform.localPosition.y + (0.02f) * (pageNmbr + 1);
        pages[pageNmbr].transform.DOLocalMoveY(newYPos, 0.6f).SetDelay(0.6f);
        pageNmbr += 1;
    }

    public void BackPage()
    {
        // Works on pageNmbr - 1, the top turned page, and lowers it by the same amount NextPage
        // added. Calling it with pageNmbr at 0 indexes -1.
        pages[pageNmbr-1].SetInteger("Back", 1);
        pages[pageNmbr-1].SetInteger("Next", 0);
        pages[pageNmbr-1].SetInteger("IdleLeft", 0);

        float newYPos = pages[pageNmbr-1].transform.localPosition.y - (0.02f) * pageNmbr;
        pages[pageNmbr - 1].transform.DOLocalMoveY(newYPos, 0.6f).SetDelay(0.6f);
        pageNmbr -= 1;
    }

    public void LeftStationAnimation()
    {
        // Same lift as NextPage, but applied at once and with the IdleLeft state, so the page
        // shows as already turned.
        pages[pageNmbr].SetInteger("IdleLeft", 1);
        
        float newYPos = pages[pageNmbr].transform.localPosition.y + (0.02f) * (pageNmbr + 1);
        Vector3 pos = new Vector3(pages[pageNmbr].transform.localPosition.x, newYPos, pages[pageNmbr].transform.localPosition.z);
        pages[pageNmbr].transform.localPosition = pos;

        pageNmbr += 1;
    }

    public void ResetPages()
    {
        // Loops only up to pageNmbr, so it has to run before OnEnable resets the counter; each
        // page is set to y = -0.01 × (i + 1).
        for(int i=0;i < pageNmbr; i++)
        {
            Vector3 pos = new Vector3(0, -(0.01f) * (i+1), 0);
            pages[i].transform.localPosition = pos;
        }
    }

    public void SetJournalGrade(Journal.JournalGrade journalGrade)
    {
        // Picks the texture by the grade's integer value, so journalGradeTexture must follow the
        // enum order.
        rightPadeMaterial.mainTexture = journalGradeTexture[(int)journalGrade];
    }
}
