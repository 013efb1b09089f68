/*
 * Shows tutorial panels and fills their text fields from a translated string list. SetTutorialBox
 * hides every panel of the current mode (normal or VR) and shows the one at ID.
 * UpdateTextDynamicValue copies a contiguous range of translated strings into that entry's named
 * text objects, substituting the "^V^" placeholder with a runtime value. Both read the VR flag
 * from the GameManager on the same object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InfoManager : MonoBehaviour
{
    [System.Serializable]
    public class UI_TutorialTexts_AllowedIndexes
    {
        public string CategoryName;
        public GameObject UI_TutorialObjects;
        public GameObject UI_TutorialObjectsVR;
        public string[] UITextsToFind;
        public Vector2 allowedTranslatedText_MinMax;

        /// <summary>
        /// When set, the VR panel uses allowedTranslatedText_MinMaxVR instead of the normal range.
        /// </summary>
        public bool UseVRindex;

        public Vector2 allowedTranslatedText_MinMaxVR;
    }

    public UI_TutorialTexts_AllowedIndexes[] UI_TutorialObjects;

    /// <summary>
    /// Indexed by the MinMax ranges; every index in a used range must exist here.
    /// </summary>
    public List<string> UI_TutorialTexts_Translated = new List<string>();

    public void SetTutorialBox(int ID)
    {
        GameManager gm = GetComponent<GameManager>();

        if (gm.VR_Mode)
        {
            foreach (UI_TutorialTexts_AllowedIndexes me in UI_TutorialObjects)
            {
                me.UI_TutorialObjectsVR.SetActive(false);
            }

            UI_TutorialObjects[ID].UI_TutorialObjectsVR.SetActive(true);
        }
        else
        {
            foreach (UI_TutorialTexts_AllowedIndexes me in UI_TutorialObjects)
            {
                me.UI_TutorialObjects.SetActive(false);
            }

            UI_TutorialObjects[ID].UI_TutorialObjects.SetActive(true);
        }
    }

    /// <summary>
    /// Writes translations min..max inclusive into UITextsToFind[0], [1], …, replacing "^V^" with
    /// txt; e.g. range (3,5) fills three text objects from entries 3, 4 and 5.
    /// </summary>
    public void UpdateTextDynamicValue(string txt, int ID)
    {
        GameManager gm = GetComponent<GameManager>();

        int textIndex = 0;

        if (gm.VR_Mode)
        {
            if (!UI_TutorialObjects[ID].UseVRindex)
            {
                // The float range bounds are truncated to int, and UITextsToFind needs at least
                // max − min + 1 names.
                for (int i = (int)UI_TutorialObjects[ID].allowedTranslatedText_MinMax.x; i <= UI_TutorialObjects[ID].allowedTranslatedText_MinMax.y; i++)
                {
                    string normalTranslate_TargetValueChanged = UI_TutorialTexts_Translated[i].Replace("^V^", txt);

                    if (!gm.VR_Mode)
                    {
                        UI_TutorialObjects[ID].UI_TutorialObjects.transform.Find(UI_TutorialObjects[ID].UITextsToFind[textIndex]).GetComponent<Text>().text = normalTranslate_TargetValueChanged;
                    }
                    else
                    {
                        UI_TutorialObjects[ID].UI_TutorialObjectsVR.transform.Find(UI_TutorialObjects[ID].UITextsToFind[textIndex]).GetComponent<Text>().text = normalTranslate_TargetValueChanged;
                    }

                    textIndex++;
                }
            }
            else
            {
                for (int i = (int)UI_TutorialObjects[ID].allowedTranslatedText_MinMaxVR.x; i <= UI_TutorialObjects[ID].allowedTranslatedText_MinMaxVR.y; i++)
                {
                    string normalTranslate_TargetValueChanged = UI_TutorialTexts_Translated[i].Replace("^V^", txt);

                    if (!gm.VR_Mode)
                    {
                        UI_TutorialObjects[ID].UI_TutorialObjects.transform.Find(UI_TutorialObjects[ID].UITextsToFind[textIndex]).GetComponent<Text>().text = normalTranslate_TargetValueChanged;
                    }
                    else
                    {
                        UI_TutorialObjects[ID].UI_TutorialObjectsVR.transform.Find(UI_TutorialObjects[ID].UITextsToFind[textIndex]).GetComponent<Text>().text = normalTranslate_TargetValueChanged;
                    }

                    textIndex++;
                }
            }
        }
        else
        {
            // In non-VR mode the normal range always targets the normal panel.
            for (int i = (int)UI_TutorialObjects[ID].allowedTranslatedText_MinMax.x; i <= UI_TutorialObjects[ID].allowedTranslatedText_MinMax.y; i++)
            {
                string normalTranslate_TargetValueChanged = UI_TutorialTexts_Translated[i].Replace("^V^", txt);

                if (!gm.VR_Mode)
                {
                    UI_TutorialObjects[ID].UI_TutorialObjects.transform.Find(UI_TutorialObjects[ID].UITextsToFind[textIndex]).GetComponent<Text>().text = normalTranslate_TargetValueChanged;
                }

                textIndex++;
            }
        }
    }
}
