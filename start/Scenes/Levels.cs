// The level table the scene files give LevelManager: the plainest working parameters for the
// ten levels (runner part and final battle), and LevelManager itself, which keeps itself across
// scenes.
using System.Linq;
using UnityEngine;
using static Start.Kit;

namespace Start
{
    public static partial class Scenes
    {
        static Level LevelParams(int i) => new Level
        {
            level = (LevelManager.Levels)i,
            worldType = (LevelManager.WorldType)(i % 4),
            runnerSpeed = 6f + i * 0.2f,
            incNeedSpawnScore = 10,
            hangingObstacleChance = 30,
            staticObstacleChance = 30,
            dynamicObstacleChance = 30,
            monster = (LevelManager.Monsters)i,
            energyPowerUp = 10f,
            repulsionPowerMin = 0.5f,
            repulsionPowerMax = 1f,
            monsterStartSpeed = 1f + i * 0.05f,
            monsterStartSpawnInterval = 3f,
            monsterPowerRate = new[] { 60f, 30f, 10f }
        };

        static LevelManager LevelManagerObject() => Add<LevelManager>(Obj("LevelManager"), new
        {
            gameScene = global::Scenes.MainScene,
            runnerTutorialScene = global::Scenes.RunnerTutorial,
            cameraMoveTime = 1f,
            cameraOrtoTime = 1f,
            maxFailQuantity = 3,
            levelParams = Enumerable.Range(0, 10).Select(LevelParams).ToList(),
            selectedLevelParams = LevelParams(0)
        });
    }
}
