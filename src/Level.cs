/*
 * Holds the tunable settings of one level, split into runner and final-battle groups. It is a
 * serializable class, so its instances can be edited in the Unity inspector. It carries only data
 * and has no behaviour of its own.
 */
using UnityEngine;

[System.Serializable]
public class Level
{
    public LevelManager.Levels level;

    [Tooltip("Рекордний час проходження даного рівня")]
    public float bestTime;

    [Header("================= RUNNER PARAMETRS =================")]

    [Tooltip("Стилізація даного рівня")]
    public LevelManager.WorldType worldType;

    [Tooltip("Стартова швидкість бігу персонажу")]
    public float runnerSpeed;
    [Tooltip("Кількість монеток, яка потрібна для створення нового персонажу")]
    public int incNeedSpawnScore;

    [Tooltip("Шанс появлення висячої перешкоди")]
    public int hangingObstacleChance;
    [Tooltip("Шанс появлення статичної перешкоди")]
    public int staticObstacleChance;
    [Tooltip("Шанс появлення динамічної перешкоди")]
    public int dynamicObstacleChance;

    [Header("================= FINAL BATTLE PARAMETRS =================")]

    [Tooltip("Тип супер-боса на даному рівні")]
    public LevelManager.Monsters monster;

    [Tooltip("Кількість енергії, яка виробляється при попаданні в монстра")]
    public float energyPowerUp;
    [Tooltip("Мінімальна сила відкидання монстра при попаданні")]
    public float repulsionPowerMin;   
    [Tooltip("Максимальна сила відкидання монстра при попаданні")]
    public float repulsionPowerMax;
    [Tooltip("Стартова швидкість монстрів в фінальній битві")]
    public float monsterStartSpeed;
    [Tooltip("Стартовий інтервал спавну монстрів в фінальній битві")]
    public float monsterStartSpawnInterval;

    /// <summary>
    /// Only this field, gameEasingValue and monsterPowerRate have initializers. Every other field
    /// of a new instance starts at its type's default value.
    /// </summary>
    [Tooltip("Шанс появлення бустера після знищення перешкоди")]
    public int percentBoosterOnObstacle = 100;
    [Tooltip("Коофіцієнт зменшення шансу спавну перешкод для плегшення гри")]
    public int gameEasingValue = 10;

    /// <summary>
    /// Allocated with three slots, so a new level already has one entry for each strength tier.
    /// </summary>
    [Tooltip("Шанс того якого типу з'явиться монстр. Від слабшого до найсильнішого")]
    public float[] monsterPowerRate = new float[3];       
}
