using UnityEngine;

/// <summary>
/// Copies the module in the nearest filled slot before it: the other modules count a Mirror of
/// theirs as one more copy, and it costs what that module costs.
/// </summary>
[CreateAssetMenu(fileName = "Mirror_1", menuName = "Mode/Special/Mirror", order = 2)]
public class Mirror : ModulePrototype
{
    /// <summary>
    /// Index of the copied module, or -1 when no filled slot comes before this one or that slot
    /// holds another Mirror. Empty (null) slots are skipped: [A, null, Mirror] gives 0.
    /// </summary>
    public int GetMirrorValue(ModulePrototype[] modules, int index)
    {
        for (int i = index - 1; i >= 0; i--)
        {
            if (modules[i] == null)
                continue;
            return modules[i] is Mirror ? -1 : i;
        }
        return -1;
    }

    /// <summary>
    /// Names the copied module's title, or "NotWorking" (shown in red) when there is none.
    /// </summary>
    public string GetInteractionString(ModulePrototype[] modules, int index)
    {
        int mirrorValue = GetMirrorValue(modules, index);
        string intString = "Mirror\n";
        intString += GetBasicStatsString(modules);
        intString += mirrorValue == -1 ? "NotWorking" : "module_title_" + modules[mirrorValue].SpriteName;
        return intString + "\n" + GetCostString(modules);
    }
}
