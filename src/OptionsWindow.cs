/*
 * Handles the options window: it starts hidden and sets and saves the UI language. On the first
 * run no language is saved yet, so Awake picks one from the system language. After that the saved
 * code exists and detection is skipped. Later picks come from buttons whose GameObject names
 * select the language.
 */
using UnityEngine;
using I2.Loc;
using Supyrb;

public class OptionsWindow : MonoBehaviour
{
	public OptionsWindow()
	{

	}

    private void Awake()
    {
        this.Hide();

        // A saved value, including one written by SelectLanguagePrivate below, skips automatic
        // detection.
        string language = PlayerPrefs.GetString("current_language", string.Empty);
        if (language == string.Empty)
        {
            switch (Application.systemLanguage)
            {
	            case SystemLanguage.Russian:
		            SelectLanguagePrivate("ru");
		            break;
	            case SystemLanguage.Spanish:
		            SelectLanguagePrivate("es");
		            break;
	            case SystemLanguage.Dutch:
	            // Dutch systems fall through to German.
	            case SystemLanguage.German:
		            SelectLanguagePrivate("de");
		            break;
                case SystemLanguage.Chinese:
                case SystemLanguage.ChineseSimplified:
                case SystemLanguage.ChineseTraditional:
                    this.SelectLanguagePrivate("zh");
                    break;
                // Any other system language, Korean included, defaults to English.
                default:
                    this.SelectLanguagePrivate("en");
                    break;
            }
        }
    }

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

    /// <summary>
    /// Expects a GameObject whose name is one of the button names handled by SelectLanguagePrivate.
    /// </summary>
    public void SelectLanguagePublic(Object go)
    {
        this.SelectLanguagePrivate((go as GameObject).name);
    }

    /// <summary>
    /// Accepts either a language code or a button name. Both switch the localization and save the
    /// code, so the choice persists. An unknown string changes nothing.
    /// </summary>
    private void SelectLanguagePrivate(string text)
    {
        switch (text)
        {
            case "en":
            case "EnglishButton":
                LocalizationManager.CurrentLanguageCode = "en";
                PlayerPrefs.SetString("current_language", "en");
                break;
            case "ru":
            case "RussinButton":
                LocalizationManager.CurrentLanguageCode = "ru";
                PlayerPrefs.SetString("current_language", "ru");
                break;
            case "es":
            case "SpanishButton":
                LocalizationManager.CurrentLanguageCode = "es";
                PlayerPrefs.SetString("current_language", "es");
                break;
            case "de":
            case "GermanButton":
                LocalizationManager.CurrentLanguageCode = "de";
                PlayerPrefs.SetString("current_language", "de");
                break;
            case "zh":
            case "ChainiseButton":
                LocalizationManager.CurrentLanguageCode = "zh";
                PlayerPrefs.SetString("current_language", "zh");
                break;
            case "ko":
            case "KoreanButton":
                LocalizationManager.CurrentLanguageCode = "ko";
                PlayerPrefs.SetString("current_language", "ko");
                break;
        }
    }
}
