// The FinalBattleTutorial scene as its scene file holds it.
using UnityEngine;
using static Start.Kit;

namespace Start
{
    public static partial class Scenes
    {
        static void FinalBattleTutorial()
        {
            Common(mainCamera: true);
        }
    }
}
