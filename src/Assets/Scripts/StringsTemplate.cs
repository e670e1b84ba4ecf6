/*
 * Keeps a lazily filled static table of text entries keyed by colon-joined parts. Dic fills it on
 * first use, and Tem builds a key from its arguments and looks it up there.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StringsTemplate
{
  protected static Dictionary<string, StringsTemplate> msData = new Dictionary<string, StringsTemplate>();

  protected static bool msIsInit = false;

  public string key;

  public string text;

  public static Dictionary<string, StringsTemplate> Dic()
  {
    if (!msIsInit)
    {
      // Set before adding, so later calls skip the Add, which would throw on the duplicate key.
      msIsInit = true;
      StringsTemplate stringsTemplate;
      stringsTemplate = new StringsTemplate();
      stringsTemplate.key = "info:1";
      stringsTemplate.text = "Information";
      msData.Add(stringsTemplate.key, stringsTemplate);
    }
    return msData;
  }

  public static StringsTemplate Tem(params object[] keys)
  {
    Dic();

    // Needs at least one key. For example, Tem("info", 1) builds "info:1".
    var keyBuilder = new System.Text.StringBuilder(keys[0].ToString());
    if (keys.Length > 1)
    {
      for (int i = 1; i < keys.Length; i++) keyBuilder.Append(":").Append(keys[i].ToString());
    }
    StringsTemplate stringsTemplate;
    if (msData.TryGetValue(keyBuilder.ToString(), out stringsTemplate))
    {
      return stringsTemplate;
    }
    // An unknown key gives null.
    return null;
  }
}
