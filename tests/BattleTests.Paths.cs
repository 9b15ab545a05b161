// The rules of paths: the path preview keeps its leg over a reload, a speed zone slows a unit with
// two colliders once, and the build grid's search ends only on a free cell of its last row.
using System;
using System.IO;
using UnityEngine;
using Xunit;

public sealed partial class BattleTests
{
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
    public void AUnitWithTwoCollidersIsSlowedOnceByASpeedZone()
    {
        Level1();
        world.Click("ForceButtonClick");
        Assert.True(Until(() => Units.Length > 0, 2));
        Movement unit = Units[0].GetComponent<Movement>();
        float speed = unit.MoveSpeed;
        // A view trigger on the unit itself, as BasicAI gives it.
        unit.gameObject.AddComponent<SphereCollider>().isTrigger = true;
        SpeedBlock zone = SceneTools.Add<SpeedBlock>("SpeedBlock", null);
        SceneTools.Set(zone, "speedChangePercent", -0.5f);
        SpeedBlockVisualEffect look = SceneTools.Part<SpeedBlockVisualEffect>(zone, "sbve", zone.transform);
        SceneTools.Set(look, "spriteList", new SpriteRenderer[0]);
        SceneTools.Set(look, "glowList", new GameObject[0]);
        zone.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        zone.transform.position = unit.transform.position;
        TextWriter console = Console.Error;
        StringWriter log = new StringWriter();
        Console.SetError(log);
        try { world.Wait(0.1f); }
        finally { Console.SetError(console); }
        Assert.DoesNotContain("Exception", log.ToString());
        Assert.Equal(speed / 2, unit.MoveSpeed);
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
