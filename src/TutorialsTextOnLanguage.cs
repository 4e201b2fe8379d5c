/*
 * Sets a Text label to the string stored for the current language when the object wakes. The table
 * is built in the constructor, so it exists before Awake reads it. All six entries hold the same
 * word.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialsTextOnLanguage : MonoBehaviour
{
    [SerializeField] Text tutorialText;

    Dictionary<Languages.Language, string> tutorialTextOnLanguage;

    public TutorialsTextOnLanguage()
    {
        tutorialTextOnLanguage = new Dictionary<Languages.Language, string>()
        {
            {Languages.Language.English, "Tutorial"},
            {Languages.Language.Italian, "Tutorial"},
            {Languages.Language.Polish, "Tutorial"},
            {Languages.Language.Portuguese, "Tutorial"},
            {Languages.Language.Russian, "Tutorial"},
            {Languages.Language.Spanish, "Tutorial"}
        };
    }

    void Awake()
    {
        CheckTutorialText();
    }

    void CheckTutorialText()
    {
        // The indexer throws KeyNotFoundException for any language that is not among the six keys.
        tutorialText.text = tutorialTextOnLanguage[Languages.GetLanguage()];
    }
}
