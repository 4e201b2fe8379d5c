/*
 * Places pooled "Smoke" at a point derived from the hero's and an obstacle's positions, offset
 * 0.01 along z from the hero.
 */
using UnityEngine;

public class HeroCollisionController : MonoBehaviour
{
    private Pool smokePool;

    private void Start()
    {
        smokePool = PoolManager.GetPoolByName("Smoke");
    }
    
    public void AttachSmokeToObstacle(Vector3 obstaclePos)
    {
        GameObject smoke = smokePool.GetPooledObject();

        var posPlayer = transform.position;

        // Worked example for the x offset: hero at 0 and obstacle at 1 gives 0.5; obstacle at 4
        // gives the cap of 1.5.
        var posX = posPlayer.x + CalculatePosX(obstaclePos.x, posPlayer.x);
        var posY = posPlayer.y + CalculatePosY(obstaclePos.y, posPlayer.y);

        Vector3 spawnSmokePos = new Vector3(posX, posY, posPlayer.z + 0.01f);

        smoke.transform.position = spawnSmokePos;
        smoke.SetActive(true);
    }

    private float CalculatePosX(float obstalePosX, float playerPosX)
    {
        float x_pos;

        // The x offset points toward the obstacle: half the gap for gaps up to 1.5, else 1.5. Gap 1
        // gives 0.5 to the right, an obstacle 2.5 to the left gives -1.5.
        if (playerPosX <= obstalePosX) // когда герой легко/слегка столкунлнся с препятствием
        {
            if (playerPosX < (obstalePosX - 1.5f))
            {
                x_pos = 1.5f;
            }
            else
            {
                x_pos = (obstalePosX - playerPosX) * 0.5f;
            }
        }
        else
        {
            if (playerPosX > (obstalePosX + 1.5f))
            {
                x_pos = -1.5f;
            }
            else
            {
                x_pos = (obstalePosX - playerPosX) * 0.5f;
            }
        }
        return x_pos;
    }

    private float CalculatePosY(float obstalePosY, float playerPosY)
    {
        float y_pos;
        float val = playerPosY + 2;
        // The y offset is half the distance between the obstacle and a point 2 above the hero,
        // always upward: hero 0 with obstacle 1 gives 0.5, and obstacle 3 also gives 0.5.
        y_pos = Mathf.Abs(val - obstalePosY) * 0.5f;
        return y_pos;
    }
}
