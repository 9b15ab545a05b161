/*
 * Tracks the number of souls the core holds, shows it through CoreView, and hands one soul to each
 * unit that needs it. The count is reset by the "set_max_soul" message and raised by "soul_die"
 * and "add_extra_soul". Each Watcher.UnitsUpdated event spends souls. The listeners added in Awake
 * are removed in OnDestroy.
 */
using UnityEngine;

public class CorePresenter : MonoBehaviour
{

    private int _soul = 10;

    int MaxSoul=10;

    [SerializeField]
    private Watcher watcher;
    [SerializeField]
    CoreView view;

    private int Soul
    {
        get
        {
            return _soul;
        }
        set
        {
            _soul = value;  
        }
    }
    void Awake()
    {
        Messenger.AddListener("soul_die", AddSoul);
        Messenger.AddListener("add_extra_soul", AddExtraSoul);
        // Init resets the current count to the new maximum, so receiving this message refills the
        // core.
        Messenger<int>.AddListener("set_max_soul", Init);
        if (watcher == null)
        {
            // Falls back to a Watcher on the same GameObject when none is assigned.
            watcher = GetComponent<Watcher>();
        }
        if (watcher != null)
        {
            watcher.UnitsUpdated += UnitsUpdated;
        }
    }
    void Init(int max)
    {
        MaxSoul = max;
        Soul = MaxSoul;
        view.UpdateSoul(Soul);
    }

    /// <summary>
    /// Raises the maximum and also adds one current soul.
    /// </summary>
    void AddExtraSoul()
    {
        MaxSoul++;
        AddSoul();
    }

    void AddSoul()
    {
        Soul++;
        view.UpdateSoul(Soul);
    }

    public void OnDestroy()
    {
        Messenger.RemoveListener("soul_die", AddSoul);
        Messenger.RemoveListener("add_extra_soul", AddExtraSoul);
        Messenger<int>.RemoveListener("set_max_soul", Init);

        if (watcher != null)
        {
            watcher.UnitsUpdated -= UnitsUpdated;
        }
    }

    /// <summary>
    /// For example, with Soul at 1 and two units that are not exiting and hold no soul, the first
    /// unit takes the last soul. Soul drops to 0, so the second unit gets IsExitMove set instead.
    /// Units that already have a soul or are exiting are skipped.
    /// </summary>
    private void UnitsUpdated(Watcher watcher)
    {
        foreach (var ibase in watcher.units)
        {
            var baze = ibase as UnitBase;
            if (baze != null && !baze.IsExitMove && !baze.HaveSoul && Soul > 0)
            {
                TakeSoulByUnit(baze);
            }
            else if (baze!=null && !baze.IsExitMove && !baze.HaveSoul)
            {
                baze.IsExitMove = true;
            }
        }
    }

    private void TakeSoulByUnit(UnitBase bas)
    {
        // The count drops even when the view has no orb to return. In that case the unit gets no
        // SoulAI.
        Soul--;
        var soulAI = view.GetFreeSoul(bas);
        if (soulAI != null)
            soulAI.TakeSoul(bas);
    }
}
