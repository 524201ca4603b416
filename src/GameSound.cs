/*
 * Keeps the game's sound state in static fields. Nothing here plays audio: each Play method only
 * raises a start flag, with callers counting sounds from 1 and the arrays from 0. NewMusicPage
 * keeps the last two music box requests and flags a change. Init must run before the ByMode
 * methods, because it builds the three lists of tone numbers they pick from at random.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameSound
{
    public const int soundCount_forge = 16;
    public const int soundCount_system = 10;
    public const int soundCount_story = 39;
    public const int musicCount = 12;

    public static int volume_forge = 100;
    public static int volume_story = 100;
    public static int volume_music = 100;
    public static bool soundChanged = false;
    public static bool[] isSoundStart_forge = new bool[soundCount_forge];
    public static bool[] isSoundStart_system = new bool[soundCount_system];
    public static bool[] isSoundStart_story = new bool[soundCount_story];

    public static bool musicBoxChanged = false;
    public static int currentMusicBoxId = 0;
    public static int nextMusicBoxId = 0;

    public static List<int>[] modeLists = new List<int>[3];

    public static void PlayForgeSound(int id)
    {
        // Ids count from 1, so id 1 sets slot 0; forge ids must be 1 to 16 or the index throws.
        isSoundStart_forge[id -1] = true;
    }

    public static void PlaySystemSound(int id)
    {
        isSoundStart_system[id - 1] = true;
    }

    public static void PlayStorySound(int id)
    {
        isSoundStart_story[id - 1] = true;
    }

    public static void NewMusicPage(int musicBoxId)
    {
        // The old "next" becomes current before the new id is stored, so the new request is
        // compared with the previous one. For example, after 2, a request for 3 sets the flag and
        // a second request for 2 does not.
        currentMusicBoxId = nextMusicBoxId;
        nextMusicBoxId = musicBoxId;
        if (nextMusicBoxId != currentMusicBoxId)
        {
            musicBoxChanged = true;
        }
    }

    public static void Init()
    {
        // Only forge and story flags are reset here; system flags keep their values.
        for (int i = 1; i <= soundCount_forge; i++)
        {
            isSoundStart_forge[i - 1] = false;
        }
        for (int i = 1; i <= soundCount_story; i++)
        {
            isSoundStart_story[i - 1] = false;
        }

        //存储音色文件的引用序号
        for (int i = 1; i <= 3; i++)
        {
            // The lists are recreated on each call, so calling Init again replaces their contents
            // instead of adding to them.
            modeLists[i - 1] = new List<int>();
        }
        modeLists[0].Add(1);
        modeLists[0].Add(2);
        modeLists[0].Add(3);
        modeLists[0].Add(5);

        modeLists[1].Add(2);
        modeLists[1].Add(4);
        modeLists[1].Add(6);
        modeLists[1].Add(7);

        modeLists[2].Add(1);
        modeLists[2].Add(3);
        modeLists[2].Add(5);
    }

    public static void PlayForgeSoundByMode(int mode, int tone = 1)
    {
        int count = modeLists[mode - 1].Count;
        // The integer overload of Random.Range excludes its upper bound, so index runs from 1 to
        // count.
        int index = UnityEngine.Random.Range(1, count + 1);
        int toneId = modeLists[mode - 1][index - 1];
        // Each tone owns a block of 8 slots. Mode 2 picking tone id 6 with tone 2 sets slot 8 + 6
        // - 1 = 13, so with 16 slots only tone 1 or 2 fits.
        isSoundStart_forge[(tone - 1) * 8 + toneId - 1] = true;
    }

    public static void PlaySystemSoundByMode(int mode)
    {
        int count = modeLists[mode - 1].Count;
        int index = UnityEngine.Random.Range(1, count + 1);
        int toneId = modeLists[mode - 1][index - 1];
        // System slots are chosen by tone id alone, so the largest id in the lists, 7, must stay
        // within the 10 system flags.
        isSoundStart_system[toneId - 1] = true;
    }
}
