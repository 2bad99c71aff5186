/*
 * Builds a radio-style language picker when it starts. For each non-null language asset, it adds a
 * checkbox child named after the asset, links it to a shared radio root and labels it. Only the
 * entry matching the current language is checked, and the grid is then repositioned. Clicking an
 * entry sets the language from the clicked object's name and closes the window after 0.25 s.
 * TweenAndClose plays the close tween in reverse and closes once it has finished, plus 0.1 s.
 */
using UnityEngine;

[RequireComponent(typeof(UIGrid))]
[AddComponentMenu("Language Selection (Radio Buttons)")]
public class LanguageRadioButtons : MonoBehaviour
{
    private UIGrid grid;
    public UICheckbox buttonPrefab;
    public Transform windowRoot;
    public UITweener closeTween;

	void Start ()
	{
        grid = GetComponent<UIGrid>();
        UpdateLanguages();
	}
	
    void UpdateLanguages()
    {
        if (Localization.instance != null)
        {
            if (Localization.instance.languages != null)
            {
                
                // Null entries in the language array are skipped, so they get no button.
                for (int n = 0, length = Localization.instance.languages.Length; n != length; ++n)
                {
                    TextAsset ta = Localization.instance.languages[n];


                    if (ta != null)
                    {
                        GameObject go = NGUITools.AddChild(gameObject, buttonPrefab.gameObject);
                        // onLanguageClicked reads the language back from this object name.
                        go.name = ta.name;

                        UICheckbox checkBox = go.GetComponent<UICheckbox>();

                        if (checkBox == null)
                        {
                            Debug.LogError("Could not find UICheckbox on " + NGUITools.GetHierarchy(go));
                        }

                        // Sharing one radio root lets NGUI uncheck the other entries when one is
                        // checked.
                        checkBox.radioButtonRoot = this.transform;

                        if (ta.name == Localization.instance.currentLanguage)
                        {
                            checkBox.isChecked = true;
                        }

                        UILabel label = go.GetComponentInChildren(typeof(UILabel)) as UILabel;

                        if (label == null)
                        {
                            Debug.LogError("Could not find label on " + NGUITools.GetHierarchy(go));
                        }
                        else
                        {
                            label.text = ta.name;
                        }

                        UIEventListener.Get(go).onClick += onLanguageClicked;
                    }
                }

                // Lays out the new children after all of them are added.
                grid.Reposition(false);
            }
        }
    }

    public void onLanguageClicked(GameObject sender)
    {
        if (Localization.instance != null)
        {
            Localization.instance.currentLanguage = sender.name;
        }
        // CancelInvoke with no argument cancels every pending Invoke on this component, so a close
        // already scheduled is restarted rather than run twice.
        CancelInvoke();
        Invoke("Close", 0.25f);
    }
    
    public void Close()
    {
        NGUITools.SetActive(windowRoot.gameObject, false);
    }

    public void TweenAndClose()
    {
        closeTween.Play(false);
        CancelInvoke();
        // The extra 0.1 s lets the reverse tween finish before the window is deactivated.
        Invoke("Close", closeTween.duration + 0.1f);
    }
}
