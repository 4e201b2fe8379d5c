// The FinalBattleTutorial scene as its scene file holds it: the battle's stage (FinalBattle.cs)
// with the tutorial's heroes, one monster on each lane, the wave that a miss sends, and the
// finger hints' stations (the four heroes, the energy meter, the pushed-back monster, the second
// hero again, the meter and the portals).
using System.Linq;
using UnityEngine;
using static Start.Kit;

namespace Start
{
    public static partial class Scenes
    {
        static void FinalBattleTutorial()
        {
            Stage s = BattleStage(tutorial: true);
            var heroes = Many(4, i => BattleHero(s, i, tutorial: true).GetComponent<HeroOnTutorial>());

            GameObject MonsterObject(string name, float x, int lane)
            {
                GameObject m = Obj(name, null, x, LaneY[lane], active: false);
                m.layer = MonsterLayer;
                Add<MonsterOnTutorial>(m, new
                {
                    monsterType = MonsterOnTutorial.TypeMonster.weak, mainAnimation = Skeleton(m, MonsterSkeleton("WeakMonster"), "Move"),
                    energyPowerUp = 10f, repulsionPowerMax = 1f, repulsionPowerMin = 0.5f, repulsionTime = 0.3f, healthPoint = 1,
                    colliderComponent = Add<BoxCollider2D>(m, new { size = new Vector2(1f, 1.5f) })
                });
                return m;
            }
            MonsterOnTutorial[] monsters = Many(4, i => MonsterObject("TutorialMonster" + i, 5f, i).GetComponent<MonsterOnTutorial>());
            GameObject[] wave = Many(4, i => MonsterObject("WaveMonster" + i, 7f, 1));

            Transform[] stations = new[]
            {
                s.heroes[0].transform, s.heroes[1].transform, s.heroes[2].transform, s.heroes[3].transform,
                Obj("EnergyStation", null, 0, 3.5f).transform, monsters[0].transform, s.heroes[1].transform,
                Obj("MeterStation", null, 0, 3.5f).transform, Obj("PortalStation", null, 7.5f, 0).transform
            };
            var narrator = Obj("TutorialSound");
            var manager = Add<FinalBattleTutorialManager>(Obj("FinalBattleTutorialManager"), new
            {
                finger = Obj("TutorialFinger", null, active: false), fingerStations = stations, monsters, heroes, monsterMoveSpeed = 0.5f,
                timeWaitEndScene = 2f, viewGameCamera = s.camera, ui_Camera = s.camera, intervalNewMonsterOnWave = 2f, monstersOnWave = wave,
                audSrc = Source(narrator), pausePanel = Add<PausePanel>(Obj("PausePanel"), new { pauseButton = s.pause })
            });
            s.skip.onClick.AddListener(manager.SkipKatScene);
            s.skipTutorial.onClick.AddListener(manager.Skip);
        }
    }
}
