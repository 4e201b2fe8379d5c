// Stand-in for the engine's device language (SystemLanguage, Application.systemLanguage), for the
// game's scripts to build and run without the engine. Also clears the static state of the
// language and audio stand-ins on Engine.Reset.
namespace UnityEngine
{
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch,
        English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic,
        Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese,
        Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static partial class Application
    {
        /// <summary>The device's language; the start (or a test) sets it. English unless set.</summary>
        public static SystemLanguage systemLanguage = SystemLanguage.English;
    }

    internal static class MediaStandInsReset
    {
#pragma warning disable CA2255 // runs once when the stand-ins load, to hook Engine.Resetting
        [System.Runtime.CompilerServices.ModuleInitializer]
#pragma warning restore CA2255
        internal static void Hook()
        {
            Engine.Resetting += () =>
            {
                Application.systemLanguage = SystemLanguage.English;
                AudioListener.volume = 1f;
                AudioListener.pause = false;
            };
        }
    }
}
