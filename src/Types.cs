/*
 * Shared enums for effect and message box kinds, scene states, attribute codes and languages.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
public enum ParticleEffectsType { forge,dissolve}
public enum MsgBoxType { normal,chooseList }


/// <summary>
/// The playing and playing_ states mark the in-game screens, and SpeakBubbleUnit keeps bubbles
/// alive only in those.
/// </summary>
public enum SceneState{
    loading,
    loadingFailed,
    title,
    title_authorInfo,
    title_thankAuthor,
    title_loadlist,
    playing,
    playing_infopanel,
    playing_story,
    playing_chapter,
    playing_historySentences,
    playing_pause,
    playing_savelist,
    playing_loadlist,
    endinglist,
    endinglist_moreinfo,
    endinglist_dreamEvent
}



public enum AttributeType
{
    forgeAtk,
    autoAtk,
    energyPct,
    dissolvePct,
    autoAtk2,
    ExpPct,
    PotionLv,
    autoAtk3,
    autoAtk4,
    /// <summary>
    /// Explicit values start new groups at 10, 20, 30 and 99, and the members after each one count
    /// up, e.g. cloth_hp is 11.
    /// </summary>
    weapon_atk = 10,
    cloth_hp,
    potion_food_recover,

    hot_potion_cure_lv = 20,
    cold_potion_cure_lv,
    erosion_potion_cure_lv,
    hot_poison_lv,
    cold_poison_lv,
    erosion_poison_lv,

    stone = 30, 
    
    other = 99
}

public enum LanguageType { 
    chinese,
    english,
}
