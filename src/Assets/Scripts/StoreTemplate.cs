/*
 * Holds a table of seven store entries. Dic builds the table once, on its first call, into the
 * static dictionary msData, and keys each entry by its short key name. Tem calls Dic itself, then
 * joins its arguments with ":" into one key and looks that key up, returning null when nothing
 * matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StoreTemplate
{
  /// <summary>
  /// Shared by every caller and filled only by Dic.
  /// </summary>
  protected static Dictionary<string, StoreTemplate> msData = new Dictionary<string, StoreTemplate>();

  /// <summary>
  /// Set to true before the entries are added, so later calls return the dictionary without adding
  /// the entries again.
  /// </summary>
  protected static bool msIsInit = false;

  public string key;

  public string ComKey;

  public string IapId;

  /// <summary>
  /// Zero for all seven entries.
  /// </summary>
  public int GetFreeUnLock;

  /// <summary>
  /// True for the four SceneLimitation_ entries and false for FullVersion, NoAds and AllItems.
  /// </summary>
  public bool NetWorkUnLock;

  public static Dictionary<string, StoreTemplate> Dic()
  {
    if (!msIsInit)
    {
      msIsInit = true;
      StoreTemplate storeTemplate;
      storeTemplate = new StoreTemplate();
      storeTemplate.key = "FullVersion";
      storeTemplate.ComKey = "com.zenmenia.cocopony.unlock_all";
      storeTemplate.IapId = "com.torvilor.cocopony.fullversion";
      storeTemplate.GetFreeUnLock = 0;
      storeTemplate.NetWorkUnLock = false;
      // Dictionary.Add throws on a duplicate key, so each key in this table must stay distinct.
      msData.Add(storeTemplate.key, storeTemplate);
      storeTemplate = new StoreTemplate();
      storeTemplate.key = "NoAds";
      storeTemplate.ComKey = "com.zenmenia.cocopony.removeads";
      storeTemplate.IapId = "com.torvilor.cocopony.noads";
      storeTemplate.GetFreeUnLock = 0;
      storeTemplate.NetWorkUnLock = false;
      msData.Add(storeTemplate.key, storeTemplate);
      storeTemplate = new StoreTemplate();
      storeTemplate.key = "AllItems";
      storeTemplate.ComKey = "com.zenmenia.cocopony.dresses";
      storeTemplate.IapId = "com.torvilor.cocopony.allitems";
      storeTemplate.GetFreeUnLock = 0;
      storeTemplate.NetWorkUnLock = false;
      msData.Add(storeTemplate.key, storeTemplate);
      storeTemplate = new StoreTemplate();
      storeTemplate.key = "SceneLimitation_Feed";
      storeTemplate.ComKey = "com.zenmenia.cocopony.scenelimitation_feed";
      storeTemplate.IapId = "com.torvilor.cocopony.unlockfeed";
      storeTemplate.GetFreeUnLock = 0;
      storeTemplate.NetWorkUnLock = true;
      msData.Add(storeTemplate.key, storeTemplate);
      storeTemplate = new StoreTemplate();
      storeTemplate.key = "SceneLimitation_Hospital";
      storeTemplate.ComKey = "com.zenmenia.cocopony.scenelimitation_hospital";
      storeTemplate.IapId = "com.torvilor.cocopony.unlockhospital";
      storeTemplate.GetFreeUnLock = 0;
      storeTemplate.NetWorkUnLock = true;
      msData.Add(storeTemplate.key, storeTemplate);
      storeTemplate = new StoreTemplate();
      storeTemplate.key = "SceneLimitation_Photo";
      storeTemplate.ComKey = "com.zenmenia.cocopony.scenelimitation_photo";
      storeTemplate.IapId = "com.torvilor.cocopony.unlockphoto";
      storeTemplate.GetFreeUnLock = 0;
      storeTemplate.NetWorkUnLock = true;
      msData.Add(storeTemplate.key, storeTemplate);
      storeTemplate = new StoreTemplate();
      storeTemplate.key = "SceneLimitation_Shower";
      storeTemplate.ComKey = "com.zenmenia.cocopony.scenelimitation_shower";
      storeTemplate.IapId = "com.torvilor.cocopony.unlockshower";
      storeTemplate.GetFreeUnLock = 0;
      storeTemplate.NetWorkUnLock = true;
      msData.Add(storeTemplate.key, storeTemplate);
    }
    // Returns the live dictionary, so a caller that changes it also changes what Tem finds.
    return msData;
  }

  public static StoreTemplate Tem(params object[] keys)
  {
    Dic();

    // keys[0] must exist and must not be null. Example:
    // Tem(GameStoreProductId.SceneLimitation_Feed) builds "SceneLimitation_Feed" and finds that
    // entry. Tem("SceneLimitation", "Feed") builds "SceneLimitation:Feed", and no key here
    // contains ":", so that call returns null.
    var keyBuilder = new System.Text.StringBuilder(keys[0].ToString());
    if (keys.Length > 1)
    {
      for (int i = 1; i < keys.Length; i++) keyBuilder.Append(":").Append(keys[i].ToString());
    }
    StoreTemplate storeTemplate;
    if (msData.TryGetValue(keyBuilder.ToString(), out storeTemplate))
    {
      return storeTemplate;
    }
    return null;
  }
}
