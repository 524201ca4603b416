/*
 * Holds three parallel lists for endings (id, hero id and dream points), with a private Init that
 * empties them.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapDataEnding
{
    public List<int> id = new List<int>();
    public List<int> heroId = new List<int>();
    public List<int> dreamPoint = new List<int>();

    private void Init()
    {
        id.Clear();
        heroId.Clear();
        dreamPoint.Clear();
    }
}
