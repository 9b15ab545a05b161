/*
 * Serializable inventory snapshot: gold, crystals, module names, elements, opened module names and
 * level, all with defaults.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class InventorySerializableItem 
{
    public int gold = 0;
    public int crystals = 0;
    public List<string> inventoryModule = new List<string>();
    public List<Element> inventoryElements = new List<Element>();
    public List<string> moduleOpenNames = new List<string>();
    public int Level = 0;
}
