/*
 * Plain data holder for one attack's visual effect, grouping its element, timing, targets,
 * completion callback and the laser line renderers and end objects it draws.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal class AttackEffectsData
{
    public ElementType element;

    public float time;

    public string towerName = string.Empty;

    public Action OnComplete;

    public ITarget originalTarget;

    public ITarget[] targets;

    public List<LineRenderer> laserLineList = new List<LineRenderer>();

    public List<GameObject> LaserEnd = new List<GameObject>();

    public bool isLightning;
}
