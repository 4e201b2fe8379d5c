/*
 * Holds the scene's parallax layers and static background behind a static instance, starting all
 * layers together and spreading one vertical shift across them at different rates.
 */
using UnityEngine;

public class ActiveParalaxControl : MonoBehaviour
{
    public static ActiveParalaxControl Instance;

    [SerializeField] ParalaxControl[] ParalaxControls;
    [SerializeField] float[] move_Y_Koof;
    [SerializeField] Transform staticBackGround;

    private void Awake()
    {
        Instance = this;
    }
    public void StartParalaxMove()
    {
        for (int i = 0; i < ParalaxControls.Length; i++)
        {
            ParalaxControls[i].StartMove();
        }
    }

    public void MoveY(float needPosY)
    {
        for (int i = 0; i < ParalaxControls.Length;i++)
        {
            // Index 0 of move_Y_Koof belongs to the static background, so layer i reads entry i+1,
            // and the array needs one more entry than ParalaxControls.
            ParalaxControls[i].MoveY(needPosY*move_Y_Koof[i+1]);
        }
        staticBackGround.Translate(Vector3.down*needPosY* move_Y_Koof[0]);
    }
}
