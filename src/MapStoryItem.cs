/*
 * Holds an item id with an optional level, minimum level and maximum level. The XML constructor
 * requires an id element and reads the other three only when present, so absent ones stay 0.
 * Malformed XML or non-numeric text throws to the caller.
 */
using System.Xml;

public class MapStoryItem
{
    public int id;
    public int lv;
    public int minLv;
    public int maxLv;

    public MapStoryItem()
    {
        id = 0;
        lv = 0;
        minLv = 0;
        maxLv = 0;
    }

    public MapStoryItem(int id1, int lv1, int minLv1, int maxLv1)
    {
        id = id1;
        lv = lv1;
        minLv = minLv1;
        maxLv = maxLv1;
    }

    public MapStoryItem(string dataStr)
    {
        XmlDocument xdom = new XmlDocument();
        xdom.LoadXml(dataStr);

        id = int.Parse(xdom.GetElementsByTagName("id")[0].InnerText);
        if (xdom.GetElementsByTagName("lv").Count > 0)
        {
            lv = int.Parse(xdom.GetElementsByTagName("lv")[0].InnerText);

        }
        if (xdom.GetElementsByTagName("minLv").Count > 0)
        {
            minLv = int.Parse(xdom.GetElementsByTagName("minLv")[0].InnerText);

        }
        if (xdom.GetElementsByTagName("maxLv").Count > 0)
        {
            maxLv = int.Parse(xdom.GetElementsByTagName("maxLv")[0].InnerText);

        }

    }

}
