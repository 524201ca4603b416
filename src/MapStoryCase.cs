/*
 * Holds one item condition (id and level) with two jump targets that default to part (0,0). The
 * XML constructor reads only id and lv, leaving both targets at (0,0), and lets parse errors
 * propagate to the caller.
 */
using System.Xml;
using UnityEngine;

public class MapStoryCase
{
    public int id;
    public int lv;
    public Vector2Int[] toPart = new Vector2Int[2];

    public MapStoryCase()
    {
        id = 0;
        lv = 0;
        toPart[0] = new Vector2Int(0, 0);
        toPart[1] = new Vector2Int(0, 0);
    }

    public MapStoryCase(int id1, int lv1, Vector2Int toPart1, Vector2Int toPart2)
    {
        id = id1;
        lv = lv1;
        toPart[0] = toPart1;
        toPart[1] = toPart2;
    }

    public MapStoryCase(string dataStr)
    {
        XmlDocument xdom = new XmlDocument();
        xdom.LoadXml(dataStr);

        id = int.Parse(xdom.GetElementsByTagName("id")[0].InnerText);
        lv = int.Parse(xdom.GetElementsByTagName("lv")[0].InnerText);
    }

}
