/*
 * Fills the pool table MonstersManager spawns from, with one row per monster type (weak, middle,
 * strong), using pools looked up by name through PoolManager. The selected journal grade and level
 * decide which variants each row holds. Grade 1 and the early levels of grades 2 and 3 get one
 * pool per row, later levels get more, and grade 4 gets every variant. Each row's length is the
 * range MonstersManager draws a variant index from.
 */
using UnityEngine;

public static class MonstersPoolsInitializer
{
    static string[] weakMonsters = {
        "WeakMonster",
        "WeakMonsterDrago"
    };

    static string[] midleMonsters = {
        "MiddleMonster",
        "MiddleMonsterElectro"
    };

    static string[] strongMonsters = {
        "StrongMonster",
        "StrongMonsterRoboSpider",
        "StrongMonsterAlien"
    };

    /// <summary>
    /// mainPool must already have at least three rows, which are replaced; a grade outside the four
    /// cases leaves them as they were.
    /// </summary>
    public static void InitializePools(ref Pool[][] mainPool)
    {
        Journal.JournalGrade gradeGame = LevelManager.Instance.SelectJournalGrade;
        int level = (int)LevelManager.Instance.SelectedLevel;
                
        switch (gradeGame)
        {
            case Journal.JournalGrade.grade_1:
                PoolsForGrade1(ref mainPool, level);
                break;
            case Journal.JournalGrade.grade_2:
                PoolsForGrade2(ref mainPool, level);
                break;
            case Journal.JournalGrade.grade_3:
                PoolsForGrade3(ref mainPool, level);
                break;
            case Journal.JournalGrade.grade_4:
                PoolsForGrade4(ref mainPool, level);
                break;
        }
    }

    //1
    static void PoolsForGrade1(ref Pool[][] mainPool, int level)
    {
        for (int i = 0; i < mainPool.Length; i++)
        {
            mainPool[i] = new Pool[1];
        }

        mainPool[0][0] = PoolManager.GetPoolByName(weakMonsters[0]);

        // Grade 1 keeps one pool per type but swaps variants by level: from level 7 the middle row
        // uses the second middle name, and from level 8 the strong row uses the second strong
        // name.
        if (level >= 7)
        {
            //На 7 рівні користувач вже зуміє захистить коня, тому можна сильніших монстрів пустити в справу
            mainPool[1][0] = PoolManager.GetPoolByName(midleMonsters[1]);
        }
        else
        {
            mainPool[1][0] = PoolManager.GetPoolByName(midleMonsters[0]);
        }

        if (level >= 8)
        {
            //8 рівень таккож трошки легший
            mainPool[2][0] = PoolManager.GetPoolByName(strongMonsters[1]);
        }
        else
        {
            mainPool[2][0] = PoolManager.GetPoolByName(strongMonsters[0]);
        }
    }

    //2
    static void PoolsForGrade2(ref Pool[][] mainPool, int level)
    {
        if (level < 6)
        {
            InitDefaultPool(ref mainPool);
        }
        else
        {
            // Sizes 1, 2 and 3 take that many names from the start of each list, so weak gets only
            // its first entry while middle and strong get all of theirs.
            InitPool(ref mainPool[0], 1, weakMonsters);
            InitPool(ref mainPool[1], 2, midleMonsters);
            InitPool(ref mainPool[2], 3, strongMonsters);
        }
    }

    //3
    static void PoolsForGrade3(ref Pool[][] mainPool, int level)
    {
        if (level < 4)
        {
            InitDefaultPool(ref mainPool);
        }
        else
        {
            InitFullPool(ref mainPool);
        }
    }

    //4
    static void PoolsForGrade4(ref Pool[][] mainPool, int level)
    {
        InitFullPool(ref mainPool);
    }

    static void InitDefaultPool(ref Pool[][] mainPool)
    {
        for (int i = 0; i < mainPool.Length; i++)
        {
            mainPool[i] = new Pool[1];
        }

        mainPool[0][0] = PoolManager.GetPoolByName(weakMonsters[0]);
        mainPool[1][0] = PoolManager.GetPoolByName(midleMonsters[0]);
        mainPool[2][0] = PoolManager.GetPoolByName(strongMonsters[0]);
    }

    static void InitFullPool(ref Pool[][] mainPool)
    {
        // Uses every list in full: two weak, two middle and three strong pools.
        InitPool(ref mainPool[0], 2, weakMonsters);
        InitPool(ref mainPool[1], 2, midleMonsters);
        InitPool(ref mainPool[2], 3, strongMonsters);
    }

    static void InitPool(ref Pool[] pool, int size, string[] poolType)
    {
        // Replaces the row with a new array; size must not exceed the length of poolType.
        pool = new Pool[size];

        for (int i = 0; i < size; i++)
        {
            pool[i] = PoolManager.GetPoolByName(poolType[i]);
        }
    }
}
