/*
 * Keeps a "clear_start" flag in PlayerPrefs. A button can wipe all prefs and set the flag to 1,
 * and destroying the component sets it to 0.
 */
using UnityEngine;

public class ClearStart : MonoBehaviour {

    [SerializeField]
    bool Clear = true;
    private void Awake()
    {
        // Defaulting to 1 means a missing key, such as on first run, counts as a clear start.
        Clear = PlayerPrefs.GetInt("clear_start", 1) == 1;

    }

    public void ClearClick()
    {
        // DeleteAll removes every key, so the two required values are written back right after.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("clear_start", 1);
        PlayerPrefs.SetInt("level_gift_gotten", -1);
        Clear = PlayerPrefs.GetInt("clear_start", 1) == 1;

    }
    public void UnClear()
    {
        PlayerPrefs.SetInt("clear_start", 0);
        Clear = PlayerPrefs.GetInt("clear_start", 1) == 1;

    }

    /// <summary>
    /// Resets the flag to 0 whenever this object is destroyed, including on scene change.
    /// </summary>
    private void OnDestroy()
    {
        UnClear();
    }

    public void CheckUpdate()
    {
        Clear = PlayerPrefs.GetInt("clear_start", 1) == 1;
    }
}
