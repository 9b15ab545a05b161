/*
 * Shows a localized "coming soon" label with a live countdown to a date set in the inspector. Show
 * activates the object and restarts a coroutine that rewrites the label once a second. Hide and
 * OnDestroy stop that coroutine.
 */
using I2.Loc;
using System;
using System.Collections;
using UnityEngine;

public class ComingSoonScript : MonoBehaviour
{
    [SerializeField]
    private UILabel label;

    [SerializeField]
    private int day;

    [SerializeField]
    private int month;

    [SerializeField]
    private int year;

    private IEnumerator cor;

    public void Show()
    {
        gameObject.SetActive(true);
        if (cor != null)
        {
            StopCoroutine(cor);
        }

        // The enumerator is kept so that this exact instance can be stopped. Stopping the old one
        // first prevents two loops from writing the label.
        cor = ShowColdown();
        StartCoroutine(cor);
    }

    public void Hide()
    {
        if (cor != null)
        {
            StopCoroutine(cor);
        }

        gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        if (cor != null)
        {
            StopCoroutine(cor);
            cor = null;
        }
    }

    private IEnumerator ShowColdown()
    {
        while (true)
        {
            // The target is midnight local time on that date. An invalid day, month or year throws
            // here, and once the date has passed, every component is negative. For example, 1 day
            // and 3 hours left gives "1d 3h 0m 0s".
            TimeSpan timeSpan = new DateTime(year, month, day) - DateTime.Now;
            label.text = ScriptLocalization.Get("coming_soon") + "\n" + timeSpan.Days + "d " + timeSpan.Hours + "h " + timeSpan.Minutes + "m " + timeSpan.Seconds + "s";
            yield return new WaitForSeconds(1f);
        }
    }
}
