/*
 * Per-request ad settings parsed from server parameters; delay defaults to five seconds and
 * content to Any.
 */
using System;

namespace OBTAVEL.ADS.TargetAd
{
    [Serializable]
    public sealed class ServerParams
    {
        public ModelType model;
        public string group;
        public int delay = delayCloseSeconds;
        public AdContent content = AdContent.Any;

        public const int delayCloseSeconds = 5;
        public const string mainGroupName = "main";
    }
}
