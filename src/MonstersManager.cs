using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Spawns monsters on four lanes through a self-rescheduling tween and tracks how many monsters are
/// on each lane.
/// </summary>
public class MonstersManager : MonoBehaviour
{
    public delegate void CallBack();
    public static event CallBack OnDestroy;
    public static event CallBack OnStop;

    /// <summary>
    /// A static array indexed by Monster.TypeMonster, so its count is shared by every instance.
    /// </summary>
    public static int[] activeMonstersTypes = new int[3];
    public int[] ActiveMonstersTypes
    {
        get { return activeMonstersTypes; }
        set { activeMonstersTypes = value; }
    }

    public float MoveSpeed
    {
        get { return monsterMoveSpeed; }
    }

    public static MonstersManager Instance;

    private Tween waitSpawnWaveTween;

    private Pool[][] monstersPools = new Pool[3][];

    [Header("================ SPAWN PARAMETRS ================")]
    [SerializeField]
    private float startSpawnInterval;       //З як часової одиниці монстри появляться першими

    [SerializeField]
    private float intervalReduction;        //Зниження інтервалу спавну

    [SerializeField]
    private float[] linePosY;               //Координати ліній по y(Ось з якої будуть спавнитись монстри)

    [SerializeField]
    private float xPos;                     //Координата по х (Ось з якої будуть спавнитись монстри)

    [SerializeField]
    private float monstersOnWaveAmount;     //Скільки монстрів буде наступати на лінії у випадку хвилі

    [SerializeField]
    private float intervalNewMonsterOnWave; //Через який інтервал часу з єявиться наступний монстр у випадку хвилі.

    private float monsterSpawnInterval;

    [SerializeField]
    [Tooltip("Шанс того, якого типу з'явиться монстр. Від слабшого до найсильнішого")]
    private float[] monsterPowerRate;

    [SerializeField, Tooltip("Шанс того, на якій лінії з'явиться монстр враховуючи кількість монстрів на всіх лініях. Порядок номерів лінії відсортований по зростанню кількості монстрів")]
    private float[] lineSpawnChances;

    List<int> monstersOnLines = new List<int>
    {
      0,
      0,
      0,
      0
    };

    [Header("================ MONSTER PARAMETRS ================")]
    [SerializeField]
    private float startMoveSpeed;        //Швидксть руху монстра на початку гри

    [SerializeField]
    private float speedReduction;      //Зниженя швидкості спавну

    private float monsterMoveSpeed;      //Поточная швидксть руху монстра

    private string[] weakMonsterForJournalGrade =
    {
        "WeakMonster",
        "WeakMonsterDrago",
        "WeakMonsterDrago",
        "WeakMonsterDrago"
    };

    private string[] midleMonsterForJournalGrade =
    {
        "MiddleMonster",
        "MiddleMonsterElectro",
        "MiddleMonsterElectro",
        "MiddleMonsterElectro"
    };


    private string[] StrongMonsterForJournalGrade =
    {
        "StrongMonster",
        "StrongMonsterRoboSpider",
        "StrongMonsterRoboSpider",
        "StrongMonsterRoboSpider"
    };


    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        LevelInitialize();
        PoolsInitialize();

        monsterSpawnInterval = startSpawnInterval;
        monsterMoveSpeed = startMoveSpeed;
    }

    private void PoolsInitialize()
    {
        MonstersPoolsInitializer.InitializePools(ref monstersPools);
    }

    private void LevelInitialize()
    {
        if (LevelManager.Instance != null)
        {
            startSpawnInterval = LevelManager.Instance.SelectedLevelParams.monsterStartSpawnInterval;
            startMoveSpeed = LevelManager.Instance.SelectedLevelParams.monsterStartSpeed;
            monsterPowerRate = LevelManager.Instance.SelectedLevelParams.monsterPowerRate;
        }
    }

    private void OnEnable()
    {
        UIManagerFinalBattle.OnPause += Pause;
        UIManagerFinalBattle.OnPlay += Play;
    }

    private void OnDisable()
    {
        UIManagerFinalBattle.OnPause -= Pause;
        UIManagerFinalBattle.OnPlay -= Play;
        SpawnEnd();
    }

    private void Pause()
    {
        TweenController.TweenPause(waitSpawnWaveTween);
        DOTween.Pause(this);
    }

    private void Play()
    {
        TweenController.TweenPlay(waitSpawnWaveTween);
        DOTween.Play(this);
    }

    public void RateChange(int i, float value)
    {
    }

    //Запускає спавн монстрів
    public void StartSpawningMonsters()
    {
        MonsterSpawnCHeck();
    }

    //Зміна інтервалу спавну
    public void TimeWaveChange(Slider slider)
    {
        monsterSpawnInterval = slider.value;
    }

    //Головний цикл наступу монстрів
    private void MonsterSpawnCHeck()
    {
        SpawnMonster(LineSelection());
        // Each spawn schedules the next one; killing this tween through SpawnEnd or OnDisable is
        // what stops the loop.
        waitSpawnWaveTween = DOVirtual.DelayedCall(monsterSpawnInterval, MonsterSpawnCHeck);
    }

    //Вибір лінії для спавну монстра
    int LineSelection()
    {
        int selectedLine = 0; //Кінцевоя номер лінінії
        float selectLinePower = 0;//Найбільший множник 

        float[] linesRandomValues = new float[4]; //Масив з множинниками для всіх ліній

        // The list is built so that lineIndex[k] is the lane with the k-th fewest monsters.
        List<int> lineIndex = new List<int>(); //Колекція з упорядкованимм індексами для лініїї. Через те що кожна лінія може мати різну кількість монстрів, спавн монстрів не буде йти попорядку від 1-ї до 4-ї лінії, для цього треба як раз відсорирувати індекси по порядку

        //Знаходимо упорядкований масив індексів
        for (int i = 0; i < 4; i++)
        {
            lineIndex.Add(IndexMinOnList(lineIndex));
        }

        //=== Обчислюємо множинники ===
        for (int i = 0; i < 4; i++)
        {
            // Each rank gets a roll from 1 to 100 weighted by its chance; the highest weighted
            // roll wins. On a tie, the last one matching in the loop is used.
            linesRandomValues[i] = Random.Range(1, 101) * lineSpawnChances[i];
        }

        //Зназаходимо максимайбльний множинник
        for (int i = 0; i < 4; i++)
        {
            if (linesRandomValues[i] > selectLinePower) {
                selectLinePower = linesRandomValues[i];
            }
        }

        //Зняходимо індекс який записаний у максимальному множинику і присвоюємо цей номер кінцевому селектору
        for (int i = 0; i < 4; i++)
        {
            if (linesRandomValues[i] == selectLinePower)
            {
                // i is a rank, not a lane, so it is mapped back through lineIndex.
                selectedLine = lineIndex[i];
            }
        }

        return selectedLine;
    }

    int IndexMinOnList(List<int> listIndex)
    {
        int index = 0;

        // When three lanes are already ranked, the fourth is simply the one left over.
        if (listIndex.Count < 3)
        {
            return SelectionMinIndexOnList(listIndex);
        }

        for (int i = 0; i < monstersOnLines.Count; i++)
        {
            if (listIndex.Contains(i) == false)
            {
                index = i;
            }
        }

        return index;
    }

    //Зупняємо індекс лінії з найменшою кількістю монстрів присутніх на ній
    int SelectionMinIndexOnList(List<int> listIndex)
    {
        int minOnList = 0;
        int index = 0;

        for (int i = 0; i < monstersOnLines.Count; i++)
        {
            if (listIndex.Contains(i) == false)
            {
                minOnList = monstersOnLines[i];
                index = i;
                break;
            }
        }

        for (int i = 0; i < monstersOnLines.Count; i++)
        {
            if (listIndex.Contains(i) == false && minOnList >= monstersOnLines[i])
            {
                index = i;
                minOnList = monstersOnLines[index];
            }
        }

        return CheckEquality(minOnList, index, listIndex);
    }

    //1. В ході вибору індексу лінії з найменшою кількістю монстрів код може вибрати декілька ліній у яких однакова кількість монстрів.
    //2. Ця фукція підійде до цього циклу і визначить, наскільки індексів з однаковою кількістю монстрів отримано
    //3. Якщо декілька, то рандомно вибирає один
    //4. якщо один, то повертає цей один
    int CheckEquality(int min, int minIndex, List<int> listIndex)
    {
        int equalityIndices = 0;
        List<int> equalityIndexList = new List<int>();

        for (int i = 0; i < monstersOnLines.Count; i++)
        {
            if (listIndex.Contains(i) == false && min == monstersOnLines[i])
            {
                equalityIndices++;
                equalityIndexList.Add(i);
            }
        }

        if (equalityIndices > 0)
        {
            // Lanes that tie for the fewest monsters are picked between at random.
            return equalityIndexList[Random.Range(0, equalityIndices)];
        }
        else
        {
            return minIndex;
        }
    }

    //Запускає спавн монстра
    private void SpawnMonster(int line)
    {
        Spawn(line);
    }

    //=== Головний код спавна монстра ===
    //Має на вху один аргумент: номер лінїї на якій мається спавнитись монстр
    private void Spawn(int line)
    {
        // Each spawn, waves included, shortens the interval and adds speedReduction to the move
        // speed. Nothing here sets a lower limit on the interval.
        monsterSpawnInterval -= intervalReduction;       // Зниження інтвервалу спавна монстрів
        monsterMoveSpeed += speedReduction;              // Зниження швидкості монстрів

        // Balanced by RemoveMonsterAtLine when the monster dies.
        monstersOnLines[line]++;

        //=== Інстанс монстра з пулу ===

        //Визначаємо тип монстра
        int randomMonsterType = RandomMonsterType();

        //Вибираємо конкретного монстра потібного типу
        int randomMonsterIndex = RandomMoster(randomMonsterType);

        //До пулу монстра по визначеним індексам типу та самого монстра
        GameObject monster = monstersPools[randomMonsterType][randomMonsterIndex].GetPooledObject();

        //Розташувати монстра в бажаному місці (Від вхідного номера лінії)
        Vector3 monsterPos = new Vector3(xPos, linePosY[line], monster.transform.position.z);

        monster.transform.position = monsterPos;

        //Ініціалізація монстра
        Monster monsterComponent = monster.GetComponent<Monster>();
        // The object is activated before Init, so OnEnable counts the type first.
        monster.SetActive(true);
        monsterComponent.Init(line);
    }

    //Визначення типу монстру (Перетин анлітичним способом рейнтингів із згеренованими рандомом числами)
    private int RandomMonsterType() //0 - Weak, 1 - Middle, 2 - Strong
    {
        float randomWeakValue = Random.Range(1, 101) * monsterPowerRate[0];      //Спавн слабких монстрів
        float randomMiddleValue = Random.Range(1, 101) * monsterPowerRate[1];    //Спавн середніх монстрів
        float randomStrongValue = Random.Range(1, 101) * monsterPowerRate[2];    //Спавн сильних монстрів

        //=== ЛОГІЯ ВИБОРУ ===
        //Аналітично порівнюємо
        int randomMonsterType;

        // Ties are resolved toward the weaker type.
        if (randomWeakValue >= randomMiddleValue && randomWeakValue >= randomStrongValue)
        {
            //Weak
            randomMonsterType = 0;
        }
        else if (randomMiddleValue > randomWeakValue && randomMiddleValue >= randomStrongValue)
        {
            //Middle
            randomMonsterType = 1;
        }
        else
        {
            //Strong
            randomMonsterType = 2;
        }

        return randomMonsterType;
    }

    private int RandomMoster(int randomMonsterType)
    {
        return Random.Range(0, monstersPools[randomMonsterType].Length);
    }


    //=== Wave=====================================
    //Це основна фукція викликання хвилі монстрів
    //Вхідне значення line вказує на ту лінію де буди виникати монстри
    public void WaveMonsters(int line)
    {
        for (int i = 0; i < monstersOnWaveAmount; i++)
        {
            // Wave monsters go through Spawn, so each one also speeds up the normal spawning.
            DOVirtual.DelayedCall(i * intervalNewMonsterOnWave, () => Spawn(line)).SetId(this);
        }
    }
    //=============================================

    //При ліквідації монстра його необхідно вирахувати з кількоісті монстрів на відповідній лінії
    public void RemoveMonsterAtLine(int line)
    {
        monstersOnLines[line]--;
    }

    //Зупнялює спавн монстрів (Цей метод активується через поразки кота чи виграшу)
    public void SpawnEnd()
    {
        TweenController.TweenKill(waitSpawnWaveTween);
        DOTween.Kill(this);
    }

    //Зупинка монстра (Викликається після перетину монстрами позначки, при якій кот повинен продовжувати йти рядом із монстром)
    public void StopMonsters()
    {
        if (OnStop != null)
        {
            OnStop.Invoke();
        }
    }

    //Знищує монстрів (Монстр знаходить коня, або піжає)
    public void DestroyMonsters()
    {
        if (OnDestroy != null)
        {
            OnDestroy.Invoke();
        }
    }
}
