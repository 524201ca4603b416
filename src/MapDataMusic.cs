/*
 * Parses an XML string of musicBox elements into per-box 12-slot volume and pan tables plus a
 * music info id, indexed so that box k (1-based) sits at list index k. Each box names one or two
 * channels, and each channel's musicId picks which slot receives that channel's volume and pan.
 * All other slots stay zero. Parse failures are swallowed: errorId is left at the box being read,
 * and the lists hold only the boxes parsed before it.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

public class MapDataMusic
{
    public int musicBoxNum;
    /// <summary>
    /// Holds the 1-based number of the box being parsed. It is reset to 0 only once every box
    /// succeeds, so a nonzero value after loading names the box that threw (1 for malformed text).
    /// </summary>
    public int errorId = 0;
    public List<float[]> volume = new List<float[]>();
    public List<float[]> pan = new List<float[]>();
    public List<int> musicInfoId =new List<int>();

    public MapDataMusic()
    {
    }

    public MapDataMusic(string str1)
    {
        LoadFromXML(str1);
    }

    public void LoadFromXML(string str1)
    {
        XmlDocument xdom1 = new XmlDocument();
        volume.Clear();
        pan.Clear();
        musicInfoId.Clear();
        try
        {
            // Malformed text fails as box 1, so the failure is not taken for an empty success.
            errorId = 1;
            xdom1.LoadXml(str1);

            XmlDocument xdom2 = new XmlDocument();

            musicBoxNum = xdom1.GetElementsByTagName("musicBox").Count;
            Debug.Log("musicBoxNum = " + musicBoxNum);

            // Index 0 is an all-zero placeholder so that volume[k], pan[k] and musicInfoId[k] line
            // up with the k-th musicBox element.
            volume.Add(new float[12]);
            pan.Add(new float[12]);
            for (int i = 1; i <= 12; i++)
            {
                volume[0][i-1] = 0;
                pan[0][i - 1] = 0;
            }
            musicInfoId.Add(0);

            for (int k = 1; k <= musicBoxNum; k++)
            {
                errorId = k;
                // Reloading the box's outer XML into its own document scopes the tag lookups below
                // to this box alone.
                xdom2.LoadXml(xdom1.GetElementsByTagName("musicBox")[k - 1].OuterXml);
                int channelNumThis = int.Parse(xdom2.GetElementsByTagName("channelNum")[0].InnerText);
                int musicId1 = int.Parse(xdom2.GetElementsByTagName("musicId")[0].InnerText);
                int musicId2;
                float volume1 = float.Parse(xdom2.GetElementsByTagName("volume")[0].InnerText);
                float volume2;
                float pan1 = float.Parse(xdom2.GetElementsByTagName("pan")[0].InnerText);
                float pan2;
                // With channelNum of 1 or less, the second channel uses musicId 0, which matches
                // no slot in 1..12.
                if (channelNumThis > 1)
                {
                    musicId2 = int.Parse(xdom2.GetElementsByTagName("musicId")[1].InnerText);

                    volume2 = float.Parse(xdom2.GetElementsByTagName("volume")[1].InnerText);
                    pan2 = float.Parse(xdom2.GetElementsByTagName("pan")[1].InnerText);
                }
                else
                {
                    musicId2 = 0;
                    volume2 = 0;
                    pan2 = 0;
                }

                volume.Add(new float[12]);
                pan.Add(new float[12]);

                for (int i = 1; i <= 12; i++)
                {
                    volume[k][i - 1] = 0;
                    pan[k][i - 1] = 0;
                    // Example: musicId1 = 3 with volume 0.8 sets volume[k][2] = 0.8, while an id
                    // outside 1..12 writes nothing. If both ids are equal, the second channel's
                    // values overwrite the first.
                    if (i == musicId1)
                    {
                        volume[k][i - 1] = volume1;
                        pan[k][i - 1] = pan1;
                    }
                    if (i == musicId2)
                    {
                        volume[k][i - 1] = volume2;
                        pan[k][i - 1] = pan2;
                    }
                }
                musicInfoId.Add(int.Parse(xdom2.GetElementsByTagName("musicInfoId")[0].InnerText));

                
            }
            errorId = 0;
        }
        catch { }
    }
}
