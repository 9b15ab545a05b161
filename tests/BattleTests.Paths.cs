// The rules of paths: units walk the path they are sent on, the path preview keeps its leg over a
// reload, and the build grid's search ends only on a free cell of its last row.
using System.Linq;
using UnityEngine;
using Xunit;

public sealed partial class BattleTests
{
    [Fact]
    public void UnitsSentOnThePathWalkItPastTheWaypoint()
    {
        Level1();
        world.Click("ForceButtonClick");
        Time.timeScale = 4;
        Assert.True(Until(() => Units.Count(u => u.transform.position.z < 10) > 1, 5));
    }

    [Fact]
    public void ThePathPreviewShowingTheExitKeepsOnToTheCoreOverAReload()
    {
        Level1();
        Transform preview = GameObject.Find("PathShower").transform;
        SceneTools.Set(preview.GetComponent<PathShower>(), "showExit", true);
        float z = preview.position.z;
        Build();
        world.Wait(1);
        Assert.True(preview.position.z < z);
    }

    [Fact]
    public void TheGridsWayMustEndOnAFreeCellOfTheLastRow()
    {
        // Only the first column is open, down to its last cell, which is taken.
        Transform grid = new GameObject("DropAreaPanel").transform;
        for (int n = 0; n < 54; n++)
        {
            DropArea cell = SceneTools.Add<DropArea>("Cell", grid);
            cell.Ypos = n / 6;
            cell.Xpos = n % 6;
            cell.IsBusy = cell.Xpos > 0 || cell.Ypos == 8;
        }
        GameObject check = new GameObject("Check");
        check.SetActive(false);
        SceneTools.Set(check.AddComponent<CheckCalculetePath>(), "DropAreaPanel", grid.gameObject);
        check.SetActive(true);
        Assert.False(CheckCalculetePath.Link.CheckCalculete());
        grid.GetChild(48).GetComponent<DropArea>().IsBusy = false;
        Assert.True(CheckCalculetePath.Link.CheckCalculete());
    }
}
