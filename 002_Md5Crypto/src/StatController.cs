/*
 * Lazily created single instance that derives level stats from a pen index; enemy count and reward
 * grow linearly with the pen, and boss hits are the product of two counts.
 */
using UnityEngine;

public class StatController {

    private static StatController instance;

    public int EnemyCount;
    public int BulletHitEnemy;
    public int BulletHitBoss;
    public int PenReward;
    public static StatController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new StatController();
            }

            return instance;
        }
    }
    public void SetStats()
    {
        EnemyCount = PenUnlockingManager.instance.currentPen + 5;
        BulletHitEnemy = (PenUnlockingManager.instance.currentPen) + 5;
        // With current pen 2, both counts are 7, so boss hits are 49.
        BulletHitBoss = EnemyCount*BulletHitEnemy;
        PenReward = (PenUnlockingManager.instance.currentPen + 1) * 500;
    }

    public int GetReward(int pen)
    {
        // Also overwrites the stored reward, not only returning it.
        PenReward = (pen + 1) * 500;
        return PenReward;
    }

    public int GetEnemyCount(int pen)
    {
        EnemyCount = pen + 5;
        return EnemyCount;
    }
}
