/*
 * Builds a fixed, process-wide table of settings records and serves it to callers. Each record is
 * a set of public string fields plus one flag, stored under a string key. Dic fills the shared
 * static dictionary on its first call and returns that same instance on every call after. Tem and
 * Lis each call Dic first, so callers never initialize anything themselves and may call these
 * methods in any order. Tem joins its arguments with ':' and looks up that exact key, returning
 * null on a miss. Lis builds a ':'-terminated prefix and returns every record whose key plus ':'
 * starts with it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A plain mutable record with no constructor logic, so a fresh instance has every string field
/// null and the flag false until Dic assigns them. The class also owns the static registry of all
/// records. Records are handed out by reference, so a field changed on any returned instance is
/// seen by every later caller of Tem, Lis or Dic.
/// </summary>
public class CommonTemplate
{
  /// <summary>
  /// Registry shared by this class and any subclass, since it is protected static. Only Dic fills
  /// it in the code here. Dictionary rejects duplicate keys, so every Add in Dic needs a distinct
  /// key or it throws ArgumentException. The default string comparer is ordinal and case-sensitive,
  /// so keys that differ only in case are separate entries.
  /// </summary>
  protected static Dictionary<string, CommonTemplate> msData = new Dictionary<string, CommonTemplate>();

  /// <summary>
  /// Once true, Dic skips population and returns msData as it stands. Nothing here sets it back to
  /// false, so the table is built at most once for the life of the static state.
  /// </summary>
  protected static bool msIsInit = false;

  /// <summary>
  /// Every Add in Dic uses this field as the dictionary key, so each record reports the key it is
  /// stored under. Tem and Lis match on the dictionary key, not on this field, so editing it after
  /// population does not move or rename the entry.
  /// </summary>
  public string key;

  /// <summary>
  /// The first four entries share one value, and every entry from the fifth onward shares a second
  /// value.
  /// </summary>
  public string URL_LIKE_US;

  /// <summary>
  /// Holds three distinct values across the table: one for the first entry, one shared by entries
  /// two to four, and one shared by every later entry.
  /// </summary>
  public string URL_FOR_PARENTS;

  /// <summary>
  /// The name is used as spelled. Entries one to three share one value, and entries four to
  /// twenty-two all share a second value.
  /// </summary>
  public string UR_PRIVACY;

  /// <summary>
  /// Assigned the same value in all twenty-two entries.
  /// </summary>
  public string FACEBOOK_APPID;

  /// <summary>
  /// Identical in all twenty-two entries, so per-entry edits here are independent only because each
  /// record is a separate instance.
  /// </summary>
  public string SAVETO_ALBUM_FOLDER;

  /// <summary>
  /// Most entries use the base package id. Entries five, eight, nine, ten, fourteen, eighteen,
  /// nineteen and twenty-two append a suffix to it, and entry twenty-one uses a different stem. In
  /// entries two to twenty-two, the same package id is repeated inside both store URI fields,
  /// RATE_URL and EMAIL_SHARE. Changing one of them means editing all five fields of that entry
  /// together.
  /// </summary>
  public string PACKAGE_NAME;

  /// <summary>
  /// The first four entries share one value, and entries five to twenty-two all share a second
  /// value.
  /// </summary>
  public string DESCRIPTION_NAME;

  /// <summary>
  /// Entries two to twenty-two share one value. The first entry's value differs, and the same text
  /// is embedded in its THIS_APP_STORE_URL_LONG and in both segments of its RATE_URL, so those
  /// three fields change together.
  /// </summary>
  public string THIS_APP_ID;

  /// <summary>
  /// In the first entry this differs from THIS_APP_STORE_URL_LONG. In every other entry the two
  /// fields hold the identical string.
  /// </summary>
  public string THIS_APP_STORE_URL;

  /// <summary>
  /// Only the first entry carries a query string here. In the other entries this field simply
  /// repeats THIS_APP_STORE_URL.
  /// </summary>
  public string THIS_APP_STORE_URL_LONG;

  /// <summary>
  /// Every entry holds two segments separated by one '|'. The first segment is the same in all
  /// entries, and the second varies across the first four entries and is shared by the rest.
  /// Nothing here splits the value, so the separator layout must be kept for whatever reads it.
  /// </summary>
  public string EMAIL_FEEDBACK;

  /// <summary>
  /// In every entry the value starts and ends with '|', so splitting on '|' gives an empty first
  /// and last segment around two filled ones. The first entry's body is HTML containing a "%@"
  /// token that nothing here replaces. The other entries use plain text with "\n" line breaks.
  /// </summary>
  public string EMAIL_SHARE;

  /// <summary>
  /// Empty string in all twenty-two entries.
  /// </summary>
  public string RATE_TITLE;

  /// <summary>
  /// Same text in all twenty-two entries.
  /// </summary>
  public string RATE_MESSAGE;

  /// <summary>
  /// Has two shapes. The first entry holds two '|'-separated segments, while entries two to
  /// twenty-two hold a single URI with no '|' that repeats their THIS_APP_STORE_URL.
  /// </summary>
  public string RATE_URL;

  /// <summary>
  /// False in every entry, and it is the only non-string field in the record.
  /// </summary>
  public bool RATE_NEW_VERSION_RATE_AGAIN;

  /// <summary>
  /// Empty only in the first entry. The third entry has its own value, and every other entry shares
  /// one value.
  /// </summary>
  public string URL_MOREGAME_DEF;

  /// <summary>
  /// Prefix search over the registry. The arguments are turned into strings, each one followed by
  /// ':', and every stored record whose key plus ':' begins with that prefix is collected. The
  /// result is a new list, but its items are the shared record instances.
  /// </summary>
  public static List<CommonTemplate> Lis(params object[] keys)
  {
    // Makes sure msData is populated before it is enumerated. The returned reference is ignored
    // because the field is read directly.
    Dic();

    // Accumulates the prefix. For arguments ("A", 2) the loop yields "A:" and then "A:2:". A null
    // argument throws NullReferenceException at ToString.
    string str = "";
    foreach (object item in keys)
    {
      str = str + item.ToString() + ":";
    }
    // A fresh list on each call, so callers may add to or clear it without touching msData.
    List<CommonTemplate> list = new List<CommonTemplate>();
    // Results come out in Dictionary enumeration order, which that type does not promise to keep
    // stable, so callers should not rely on list positions.
    foreach (KeyValuePair<string, CommonTemplate> keyValuePair in msData)
    {
      // Appending ':' to the stored key makes a match end on a segment boundary. For example,
      // prefix "A:" matches key "A" (tested as "A:") and key "A:B", but not "AB", because "AB:"
      // does not start with "A:". With no arguments the prefix is "" and every record matches.
      // None of the built-in keys contains ':', so one argument matches at most its exact key and
      // two or more match nothing. string.StartsWith(string) compares using the current culture.
      if ((keyValuePair.Key + ":").StartsWith(str))
      {
        list.Add(keyValuePair.Value);
      }
    }
    // Returns an empty list, never null, when nothing matches.
    return list;
  }

  /// <summary>
  /// Lazily builds the registry and returns the dictionary object itself, not a copy. Adding or
  /// removing entries through the returned reference changes what Tem and Lis see afterwards. Each
  /// block below creates one record, sets all of its fields and stores it under its key, for
  /// twenty-two records in all.
  /// </summary>
  public static Dictionary<string, CommonTemplate> Dic()
  {
    if (!msIsInit)
    {
      // The flag is raised before the records are added, so every call after the first goes
      // straight to the return.
      msIsInit = true;
      // One local is reused for every record. Each block assigns a new instance before setting
      // fields. Without that `new`, a block would overwrite the record already stored by the
      // previous Add, because the dictionary holds the reference.
      CommonTemplate commonTemplate;
      commonTemplate = new CommonTemplate();
      // First entry. It is the only one whose store URIs differ from each other, whose share text
      // is HTML and whose RATE_URL has two segments.
      commonTemplate.key = "APP_STORE";
      commonTemplate.URL_LIKE_US = "http://www.facebook.com/TorvilorGame";
      commonTemplate.URL_FOR_PARENTS = "https://www.torvilor.com/for_parents_ios.html";
      commonTemplate.UR_PRIVACY = "https://www.torvilor.com/privacy_policy.html";
      commonTemplate.FACEBOOK_APPID = "YOUR_FACEBOOK_APP_ID";
      commonTemplate.SAVETO_ALBUM_FOLDER = "cocopony";
      commonTemplate.PACKAGE_NAME = "com.torvilor.cocopony";
      commonTemplate.DESCRIPTION_NAME = "cocopony";
      commonTemplate.THIS_APP_ID = "YOUR_APP_STORE_ID";
      commonTemplate.THIS_APP_STORE_URL = "http://torvilor.com/t+cocopony_Ios";
      commonTemplate.THIS_APP_STORE_URL_LONG = "itms-apps://itunes.apple.com/app/idYOUR_APP_STORE_ID?action=write-review";
      commonTemplate.EMAIL_FEEDBACK = "contact@torvilor.com|Feedback about cocopony! V";
      commonTemplate.EMAIL_SHARE = "|cocopony!|<html><body>Look the best App for you!<br><br>Here is a link in the App Store:<a href='http://torvilor.com/t+cocopony_Ios'>http://torvilor.com/t+cocopony_Ios</a><br><br><a href='http://torvilor.com/t+cocopony_Ios'><img src='data:image/png;base64,%@'/></a></body></html>|";
      commonTemplate.RATE_TITLE = "";
      commonTemplate.RATE_MESSAGE = "If you like this game please rate it to keep free updates coming. Thanks!";
      commonTemplate.RATE_URL = "YOUR_APP_STORE_ID|itms-apps://itunes.apple.com/app/idYOUR_APP_STORE_ID?action=write-review";
      commonTemplate.RATE_NEW_VERSION_RATE_AGAIN = false;
      commonTemplate.URL_MOREGAME_DEF = "";
      // Stores the record under its own key field, which keeps the dictionary key and the field in
      // agreement for every entry.
      msData.Add(commonTemplate.key, commonTemplate);
      // Second entry. Compared with the first, it has its own for-parents value, app id and
      // feedback subject. Both store URIs and RATE_URL are one identical package-id URI, the share
      // text is plain, and the more-games default is filled.
      commonTemplate = new CommonTemplate();
      commonTemplate.key = "GOOGLE_PLAY";
      commonTemplate.URL_LIKE_US = "http://www.facebook.com/TorvilorGame";
      commonTemplate.URL_FOR_PARENTS = "https://www.torvilor.com/for_parents_android.html";
      commonTemplate.UR_PRIVACY = "https://www.torvilor.com/privacy_policy.html";
      commonTemplate.FACEBOOK_APPID = "YOUR_FACEBOOK_APP_ID";
      commonTemplate.SAVETO_ALBUM_FOLDER = "cocopony";
      commonTemplate.PACKAGE_NAME = "com.torvilor.cocopony";
      commonTemplate.DESCRIPTION_NAME = "cocopony";
      commonTemplate.THIS_APP_ID = "20180507sc";
      commonTemplate.THIS_APP_STORE_URL = "market://details?id=com.torvilor.cocopony";
      commonTemplate.THIS_APP_STORE_URL_LONG = "market://details?id=com.torvilor.cocopony";
      commonTemplate.EMAIL_FEEDBACK = "contact@torvilor.com|Feedback about cocopony!(Android) V";
      commonTemplate.EMAIL_SHARE = "|cocopony!|Look at the best app for you!\n\nIt's the funnest Kids game.\n\nHere is a link to cocopony in the App Store: market://details?id=com.torvilor.cocopony|";
      commonTemplate.RATE_TITLE = "";
      commonTemplate.RATE_MESSAGE = "If you like this game please rate it to keep free updates coming. Thanks!";
      commonTemplate.RATE_URL = "market://details?id=com.torvilor.cocopony";
      commonTemplate.RATE_NEW_VERSION_RATE_AGAIN = false;
      commonTemplate.URL_MOREGAME_DEF = "market://search?q=libiitech&c=apps";
      msData.Add(commonTemplate.key, commonTemplate);
      // Third entry. It matches the second except for the store and rate URIs, which use another
      // scheme with a `p=` parameter, and for the feedback subject, the link in the share text and
      // the more-games value.
      commonTemplate = new CommonTemplate();
      commonTemplate.key = "AMAZON";
      commonTemplate.URL_LIKE_US = "http://www.facebook.com/TorvilorGame";
      commonTemplate.URL_FOR_PARENTS = "https://www.torvilor.com/for_parents_android.html";
      commonTemplate.UR_PRIVACY = "https://www.torvilor.com/privacy_policy.html";
      commonTemplate.FACEBOOK_APPID = "YOUR_FACEBOOK_APP_ID";
      commonTemplate.SAVETO_ALBUM_FOLDER = "cocopony";
      commonTemplate.PACKAGE_NAME = "com.torvilor.cocopony";
      commonTemplate.DESCRIPTION_NAME = "cocopony";
      commonTemplate.THIS_APP_ID = "20180507sc";
      commonTemplate.THIS_APP_STORE_URL = "amzn://apps/android?p=com.torvilor.cocopony";
      commonTemplate.THIS_APP_STORE_URL_LONG = "amzn://apps/android?p=com.torvilor.cocopony";
      commonTemplate.EMAIL_FEEDBACK = "contact@torvilor.com|Feedback about cocopony!(Kindle Fire Edition) V";
      commonTemplate.EMAIL_SHARE = "|cocopony!|Look at the best app for you!\n\nIt's the funnest Kids game.\n\nHere is a link to cocopony in the App Store: amzn://apps/android?p=com.torvilor.cocopony|";
      commonTemplate.RATE_TITLE = "";
      commonTemplate.RATE_MESSAGE = "If you like this game please rate it to keep free updates coming. Thanks!";
      commonTemplate.RATE_URL = "amzn://apps/android?p=com.torvilor.cocopony";
      commonTemplate.RATE_NEW_VERSION_RATE_AGAIN = false;
      commonTemplate.URL_MOREGAME_DEF = "http://amzn.to/example";
      msData.Add(commonTemplate.key, commonTemplate);
      // Fourth entry. It is field-for-field the same as the second apart from its key and the
      // privacy value, which is the first use of the second privacy string.
      commonTemplate = new CommonTemplate();
      commonTemplate.key = "SAMSUNG";
      commonTemplate.URL_LIKE_US = "http://www.facebook.com/TorvilorGame";
      commonTemplate.URL_FOR_PARENTS = "https://www.torvilor.com/for_parents_android.html";
      commonTemplate.UR_PRIVACY = "https://www.torvilor.com/privacy_policy_zh.html";
      commonTemplate.FACEBOOK_APPID = "YOUR_FACEBOOK_APP_ID";
      commonTemplate.SAVETO_ALBUM_FOLDER = "cocopony";
      commonTemplate.PACKAGE_NAME = "com.torvilor.cocopony";
      commonTemplate.DESCRIPTION_NAME = "cocopony";
      commonTemplate.THIS_APP_ID = "20180507sc";
      commonTemplate.THIS_APP_STORE_URL = "market://details?id=com.torvilor.cocopony";
      commonTemplate.THIS_APP_STORE_URL_LONG = "market://details?id=com.torvilor.cocopony";
      commonTemplate.EMAIL_FEEDBACK = "contact@torvilor.com|Feedback about cocopony!(Android) V";
      commonTemplate.EMAIL_SHARE = "|cocopony!|Look at the best app for you!\n\nIt's the funnest Kids game.\n\nHere is a link to cocopony in the App Store: market://details?id=com.torvilor.cocopony|";
      commonTemplate.RATE_TITLE = "";
      commonTemplate.RATE_MESSAGE = "If you like this game please rate it to keep free updates coming. Thanks!";
      commonTemplate.RATE_URL = "market://details?id=com.torvilor.cocopony";
      commonTemplate.RATE_NEW_VERSION_RATE_AGAIN = false;
      commonTemplate.URL_MOREGAME_DEF = "market://search?q=libiitech&c=apps";
      msData.Add(commonTemplate.key, commonTemplate);
      // Fifth entry. It is the first to use the second like-us, for-parents and description values
      // and the second feedback subject. Its suffixed package id is repeated in both store URIs,
      // the share text and RATE_URL.
      commonTemplate = new CommonTemplate();
      commonTemplate.key = "HUAWEI";
      commonTemplate.URL_LIKE_US = "https://v.douyin.com/example/";
      commonTemplate.URL_FOR_PARENTS = "https://www.torvilor.com/for_parents_android_zh.html";
      commonTemplate.UR_PRIVACY = "https://www.torvilor.com/privacy_policy_zh.html";
      commonTemplate.FACEBOOK_APPID = "YOUR_FACEBOOK_APP_ID";
      commonTemplate.SAVETO_ALBUM_FOLDER = "cocopony";
      commonTemplate.PACKAGE_NAME = "com.torvilor.cocopony.huawei";
      commonTemplate.DESCRIPTION_NAME = "彩虹梦幻小马";
      commonTemplate.THIS_APP_ID = "20180507sc";
      commonTemplate.THIS_APP_STORE_URL = "market://details?id=com.torvilor.cocopony.huawei";
      commonTemplate.THIS_APP_STORE_URL_LONG = "market://details?id=com.torvilor.cocopony.huawei";
      commonTemplate.EMAIL_FEEDBACK = "contact@torvilor.com|关于 彩虹梦幻小马!(安卓)的反馈 V";
      commonTemplate.EMAIL_SHARE = "|彩虹梦幻小马!|找到一个很好玩的儿童游戏，赶快下载下来玩玩吧!\n\n 这是下载地址: 时尚购物达人2market://details?id=com.torvilor.cocopony.huawei|";
      commonTemplate.RATE_TITLE = "";
      commonTemplate.RATE_MESSAGE = "If you like this game please rate it to keep free updates coming. Thanks!";
      commonTemplate.RATE_URL = "market://details?id=com.torvilor.cocopony.huawei";
      commonTemplate.RATE_NEW_VERSION_RATE_AGAIN = false;
      commonTemplate.URL_MOREGAME_DEF = "market://search?q=libiitech&c=apps";
      msData.Add(commonTemplate.key, commonTemplate);
      // Sixth entry. It uses the base package id with the second set of shared values. Entries
      // seven, eleven, twelve, thirteen, fifteen, sixteen, seventeen and twenty are identical to
      // it in every field except the key.
      commonTemplate = new CommonTemplate();
      commonTemplate.key = "TENCENT";
      commonTemplate.URL_LIKE_US = "https://v.douyin.com/example/";
      commonTemplate.URL_FOR_PARENTS = "https://www.torvilor.com/for_parents_android_zh.html";
      commonTemplate.UR_PRIVACY = "https://www.torvilor.com/privacy_policy_zh.html";
      commonTemplate.FACEBOOK_APPID = "YOUR_FACEBOOK_APP_ID";
      commonTemplate.SAVETO_ALBUM_FOLDER = "cocopony";
      commonTemplate.PACKAGE_NAME = "com.torvilor.cocopony";
      commonTemplate.DESCRIPTION_NAME = "彩虹梦幻小马";
      commonTemplate.THIS_APP_ID = "20180507sc";
      commonTemplate.THIS_APP_STORE_URL = "market://details?id=com.torvilor.cocopony";
      commonTemplate.THIS_APP_STORE_URL_LONG = "market://details?id=com.torvilor.cocopony";
      commonTemplate.EMAIL_FEEDBACK = "contact@torvilor.com|关于 彩虹梦幻小马!(安卓)的反馈 V";
      commonTemplate.EMAIL_SHARE = "|彩虹梦幻小马!|找到一个很好玩的儿童游戏，赶快下载下来玩玩吧!\n\n 这是下载地址: 时尚购物达人2market://details?id=com.torvilor.cocopony|";
      commonTemplate.RATE_TITLE = "";
      commonTemplate.RATE_MESSAGE = "If you like this game please rate it to keep free updates coming. Thanks!";
      commonTemplate.RATE_URL = "market://details?id=com.torvilor.cocopony";
      commonTemplate.RATE_NEW_VERSION_RATE_AGAIN = false;
      commonTemplate.URL_MOREGAME_DEF = "market://search?q=libiitech&c=apps";
      msData.Add(commonTemplate.key, commonTemplate);
      // Seventh entry. It is identical to the sixth except for its key.
      commonTemplate = new CommonTemplate();
      commonTemplate.key = "BAIDU";
      commonTemplate.URL_LIKE_US = "https://v.douyin.com/example/";
      commonTemplate.URL_FOR_PARENTS = "https://www.torvilor.com/for_parents_android_zh.html";
      commonTemplate.UR_PRIVACY = "https://www.torvilor.com/privacy_policy_zh.html";
      commonTemplate.FACEBOOK_APPID = "YOUR_FACEBOOK_APP_ID";
      commonTemplate.SAVETO_ALBUM_FOLDER = "cocopony";
      commonTemplate.PACKAGE_NAME = "com.torvilor.cocopony";
      commonTemplate.DESCRIPTION_NAME = "彩虹梦幻小马";
      commonTemplate.THIS_APP_ID = "20180507sc";
      commonTemplate.THIS_APP_STORE_URL = "market://details?id=com.torvilor.cocopony";
      commonTemplate.THIS_APP_STORE_URL_LONG = "market://details?id=com.torvilor.cocopony";
      commonTemplate.EMAIL_FEEDBACK = "contact@torvilor.com|关于 彩虹梦幻小马!(安卓)的反馈 V";
      commonTemplate.EMAIL_SHARE = "|彩虹梦幻小马!|找到一个很好玩的儿童游戏，赶快下载下来玩玩吧!\n\n 这是下载地址: 时尚购物达人2market://details?id=com.torvilor.cocopony|";
      commonTemplate.RATE_TITLE = "";
      commonTemplate.RATE_MESSAGE = "If you like this game please rate it to keep free updates coming. Thanks!";
      commonTemplate.RATE_URL = "market://details?id=com.torvilor.cocopony";
      commonTemplate.RATE_NEW_VERSION_RATE_AGAIN = false;
      commonTemplate.URL_MOREGAME_DEF = "market://search?q=libiitech&c=apps";
      msData.Add(commonTemplate.key, commonTemplate);
      // Eighth entry. Its package suffix has two dot-separated segments, repeated in the store
      // URIs, the share text and RATE_URL.
      commonTemplate = new CommonTemplate();
      commonTemplate.key = "OPPO";
      commonTemplate.URL_LIKE_US = "https://v.douyin.com/example/";
      commonTemplate.URL_FOR_PARENTS = "https://www.torvilor.com/for_parents_android_zh.html";
      commonTemplate.UR_PRIVACY = "https://www.torvilor.com/privacy_policy_zh.html";
      commonTemplate.FACEBOOK_APPID = "YOUR_FACEBOOK_APP_ID";
      commonTemplate.SAVETO_ALBUM_FOLDER = "cocopony";
      commonTemplate.PACKAGE_NAME = "com.torvilor.cocopony.nearme.gamecenter";
      commonTemplate.DESCRIPTION_NAME = "彩虹梦幻小马";
      commonTemplate.THIS_APP_ID = "20180507sc";
      commonTemplate.THIS_APP_STORE_URL = "market://details?id=com.torvilor.cocopony.nearme.gamecenter";
      commonTemplate.THIS_APP_STORE_URL_LONG = "market://details?id=com.torvilor.cocopony.nearme.gamecenter";
      commonTemplate.EMAIL_FEEDBACK = "contact@torvilor.com|关于 彩虹梦幻小马!(安卓)的反馈 V";
      commonTemplate.EMAIL_SHARE = "|彩虹梦幻小马!|找到一个很好玩的儿童游戏，赶快下载下来玩玩吧!\n\n 这是下载地址: 时尚购物达人2market://details?id=com.torvilor.cocopony.nearme.gamecenter|";
      commonTemplate.RATE_TITLE = "";
      commonTemplate.RATE_MESSAGE = "If you like this game please rate it to keep free updates coming. Thanks!";
      commonTemplate.RATE_URL = "market://details?id=com.torvilor.cocopony.nearme.gamecenter";
      commonTemplate.RATE_NEW_VERSION_RATE_AGAIN = false;
      commonTemplate.URL_MOREGAME_DEF = "market://search?q=libiitech&c=apps";
      msData.Add(commonTemplate.key, commonTemplate);
      // Ninth entry. It follows the fifth entry's layout with its own package suffix.
      commonTemplate = new CommonTemplate();
      commonTemplate.key = "VIVO";
      commonTemplate.URL_LIKE_US = "https://v.douyin.com/example/";
      commonTemplate.URL_FOR_PARENTS = "https://www.torvilor.com/for_parents_android_zh.html";
      commonTemplate.UR_PRIVACY = "https://www.torvilor.com/privacy_policy_zh.html";
      commonTemplate.FACEBOOK_APPID = "YOUR_FACEBOOK_APP_ID";
      commonTemplate.SAVETO_ALBUM_FOLDER = "cocopony";
      commonTemplate.PACKAGE_NAME = "com.torvilor.cocopony.vivo";
      commonTemplate.DESCRIPTION_NAME = "彩虹梦幻小马";
      commonTemplate.THIS_APP_ID = "20180507sc";
      commonTemplate.THIS_APP_STORE_URL = "market://details?id=com.torvilor.cocopony.vivo";
      commonTemplate.THIS_APP_STORE_URL_LONG = "market://details?id=com.torvilor.cocopony.vivo";
      commonTemplate.EMAIL_FEEDBACK = "contact@torvilor.com|关于 彩虹梦幻小马!(安卓)的反馈 V";
      commonTemplate.EMAIL_SHARE = "|彩虹梦幻小马!|找到一个很好玩的儿童游戏，赶快下载下来玩玩吧!\n\n 这是下载地址: 时尚购物达人2market://details?id=com.torvilor.cocopony.vivo|";
      commonTemplate.RATE_TITLE = "";
      commonTemplate.RATE_MESSAGE = "If you like this game please rate it to keep free updates coming. Thanks!";
      commonTemplate.RATE_URL = "market://details?id=com.torvilor.cocopony.vivo";
      commonTemplate.RATE_NEW_VERSION_RATE_AGAIN = false;
      commonTemplate.URL_MOREGAME_DEF = "market://search?q=libiitech&c=apps";
      msData.Add(commonTemplate.key, commonTemplate);
      // Tenth entry. It has its own suffixed package id. The key begins with a letter followed by
      // digits and, like every other key, contains no ':'.
      commonTemplate = new CommonTemplate();
      commonTemplate.key = "M4399";
      commonTemplate.URL_LIKE_US = "https://v.douyin.com/example/";
      commonTemplate.URL_FOR_PARENTS = "https://www.torvilor.com/for_parents_android_zh.html";
      commonTemplate.UR_PRIVACY = "https://www.torvilor.com/privacy_policy_zh.html";
      commonTemplate.FACEBOOK_APPID = "YOUR_FACEBOOK_APP_ID";
      commonTemplate.SAVETO_ALBUM_FOLDER = "cocopony";
      commonTemplate.PACKAGE_NAME = "com.torvilor.cocopony.m4399";
      commonTemplate.DESCRIPTION_NAME = "彩虹梦幻小马";
      commonTemplate.THIS_APP_ID = "20180507sc";
      commonTemplate.THIS_APP_STORE_URL = "market://details?id=com.torvilor.cocopony.m4399";
      commonTemplate.THIS_APP_STORE_URL_LONG = "market://details?id=com.torvilor.cocopony.m4399";
      commonTemplate.EMAIL_FEEDBACK = "contact@torvilor.com|关于 彩虹梦幻小马!(安卓)的反馈 V";
      commonTemplate.EMAIL_SHARE = "|彩虹梦幻小马!|找到一个很好玩的儿童游戏，赶快下载下来玩玩吧!\n\n 这是下载地址: 时尚购物达人2market://details?id=com.torvilor.cocopony.m4399|";
      commonTemplate.RATE_TITLE = "";
      commonTemplate.RATE_MESSAGE = "If you like this game please rate it to keep free updates coming. Thanks!";
      commonTemplate.RATE_URL = "market://details?id=com.torvilor.cocopony.m4399";
      commonTemplate.RATE_NEW_VERSION_RATE_AGAIN = false;
      commonTemplate.URL_MOREGAME_DEF = "market://search?q=libiitech&c=apps";
      msData.Add(commonTemplate.key, commonTemplate);
      // Eleventh entry. It is identical to the sixth apart from its key.
      commonTemplate = new CommonTemplate();
      commonTemplate.key = "AUDIT";
      commonTemplate.URL_LIKE_US = "https://v.douyin.com/example/";
      commonTemplate.URL_FOR_PARENTS = "https://www.torvilor.com/for_parents_android_zh.html";
      commonTemplate.UR_PRIVACY = "https://www.torvilor.com/privacy_policy_zh.html";
      commonTemplate.FACEBOOK_APPID = "YOUR_FACEBOOK_APP_ID";
      commonTemplate.SAVETO_ALBUM_FOLDER = "cocopony";
      commonTemplate.PACKAGE_NAME = "com.torvilor.cocopony";
      commonTemplate.DESCRIPTION_NAME = "彩虹梦幻小马";
      commonTemplate.THIS_APP_ID = "20180507sc";
      commonTemplate.THIS_APP_STORE_URL = "market://details?id=com.torvilor.cocopony";
      commonTemplate.THIS_APP_STORE_URL_LONG = "market://details?id=com.torvilor.cocopony";
      commonTemplate.EMAIL_FEEDBACK = "contact@torvilor.com|关于 彩虹梦幻小马!(安卓)的反馈 V";
      commonTemplate.EMAIL_SHARE = "|彩虹梦幻小马!|找到一个很好玩的儿童游戏，赶快下载下来玩玩吧!\n\n 这是下载地址: 时尚购物达人2market://details?id=com.torvilor.cocopony|";
      commonTemplate.RATE_TITLE = "";
      commonTemplate.RATE_MESSAGE = "If you like this game please rate it to keep free updates coming. Thanks!";
      commonTemplate.RATE_URL = "market://details?id=com.torvilor.cocopony";
      commonTemplate.RATE_NEW_VERSION_RATE_AGAIN = false;
      commonTemplate.URL_MOREGAME_DEF = "market://search?q=libiitech&c=apps";
      msData.Add(commonTemplate.key, commonTemplate);
      // Twelfth entry. It is identical to the sixth apart from its key.
      commonTemplate = new CommonTemplate();
      commonTemplate.key = "AIYOUXI";
      commonTemplate.URL_LIKE_US = "https://v.douyin.com/example/";
      commonTemplate.URL_FOR_PARENTS = "https://www.torvilor.com/for_parents_android_zh.html";
      commonTemplate.UR_PRIVACY = "https://www.torvilor.com/privacy_policy_zh.html";
      commonTemplate.FACEBOOK_APPID = "YOUR_FACEBOOK_APP_ID";
      commonTemplate.SAVETO_ALBUM_FOLDER = "cocopony";
      commonTemplate.PACKAGE_NAME = "com.torvilor.cocopony";
      commonTemplate.DESCRIPTION_NAME = "彩虹梦幻小马";
      commonTemplate.THIS_APP_ID = "20180507sc";
      commonTemplate.THIS_APP_STORE_URL = "market://details?id=com.torvilor.cocopony";
      commonTemplate.THIS_APP_STORE_URL_LONG = "market://details?id=com.torvilor.cocopony";
      commonTemplate.EMAIL_FEEDBACK = "contact@torvilor.com|关于 彩虹梦幻小马!(安卓)的反馈 V";
      commonTemplate.EMAIL_SHARE = "|彩虹梦幻小马!|找到一个很好玩的儿童游戏，赶快下载下来玩玩吧!\n\n 这是下载地址: 时尚购物达人2market://details?id=com.torvilor.cocopony|";
      commonTemplate.RATE_TITLE = "";
      commonTemplate.RATE_MESSAGE = "If you like this game please rate it to keep free updates coming. Thanks!";
      commonTemplate.RATE_URL = "market://details?id=com.torvilor.cocopony";
      commonTemplate.RATE_NEW_VERSION_RATE_AGAIN = false;
      commonTemplate.URL_MOREGAME_DEF = "market://search?q=libiitech&c=apps";
      msData.Add(commonTemplate.key, commonTemplate);
      // Thirteenth entry. It is identical to the sixth apart from its key.
      commonTemplate = new CommonTemplate();
      commonTemplate.key = "YOUTOU";
      commonTemplate.URL_LIKE_US = "https://v.douyin.com/example/";
      commonTemplate.URL_FOR_PARENTS = "https://www.torvilor.com/for_parents_android_zh.html";
      commonTemplate.UR_PRIVACY = "https://www.torvilor.com/privacy_policy_zh.html";
      commonTemplate.FACEBOOK_APPID = "YOUR_FACEBOOK_APP_ID";
      commonTemplate.SAVETO_ALBUM_FOLDER = "cocopony";
      commonTemplate.PACKAGE_NAME = "com.torvilor.cocopony";
      commonTemplate.DESCRIPTION_NAME = "彩虹梦幻小马";
      commonTemplate.THIS_APP_ID = "20180507sc";
      commonTemplate.THIS_APP_STORE_URL = "market://details?id=com.torvilor.cocopony";
      commonTemplate.THIS_APP_STORE_URL_LONG = "market://details?id=com.torvilor.cocopony";
      commonTemplate.EMAIL_FEEDBACK = "contact@torvilor.com|关于 彩虹梦幻小马!(安卓)的反馈 V";
      commonTemplate.EMAIL_SHARE = "|彩虹梦幻小马!|找到一个很好玩的儿童游戏，赶快下载下来玩玩吧!\n\n 这是下载地址: 时尚购物达人2market://details?id=com.torvilor.cocopony|";
      commonTemplate.RATE_TITLE = "";
      commonTemplate.RATE_MESSAGE = "If you like this game please rate it to keep free updates coming. Thanks!";
      commonTemplate.RATE_URL = "market://details?id=com.torvilor.cocopony";
      commonTemplate.RATE_NEW_VERSION_RATE_AGAIN = false;
      commonTemplate.URL_MOREGAME_DEF = "market://search?q=libiitech&c=apps";
      msData.Add(commonTemplate.key, commonTemplate);
      // Fourteenth entry. It carries its own package suffix through both store URIs, the share
      // text and RATE_URL.
      commonTemplate = new CommonTemplate();
      commonTemplate.key = "XIAOMI";
      commonTemplate.URL_LIKE_US = "https://v.douyin.com/example/";
      commonTemplate.URL_FOR_PARENTS = "https://www.torvilor.com/for_parents_android_zh.html";
      commonTemplate.UR_PRIVACY = "https://www.torvilor.com/privacy_policy_zh.html";
      commonTemplate.FACEBOOK_APPID = "YOUR_FACEBOOK_APP_ID";
      commonTemplate.SAVETO_ALBUM_FOLDER = "cocopony";
      commonTemplate.PACKAGE_NAME = "com.torvilor.cocopony.mi";
      commonTemplate.DESCRIPTION_NAME = "彩虹梦幻小马";
      commonTemplate.THIS_APP_ID = "20180507sc";
      commonTemplate.THIS_APP_STORE_URL = "market://details?id=com.torvilor.cocopony.mi";
      commonTemplate.THIS_APP_STORE_URL_LONG = "market://details?id=com.torvilor.cocopony.mi";
      commonTemplate.EMAIL_FEEDBACK = "contact@torvilor.com|关于 彩虹梦幻小马!(安卓)的反馈 V";
      commonTemplate.EMAIL_SHARE = "|彩虹梦幻小马!|找到一个很好玩的儿童游戏，赶快下载下来玩玩吧!\n\n 这是下载地址: 时尚购物达人2market://details?id=com.torvilor.cocopony.mi|";
      commonTemplate.RATE_TITLE = "";
      commonTemplate.RATE_MESSAGE = "If you like this game please rate it to keep free updates coming. Thanks!";
      commonTemplate.RATE_URL = "market://details?id=com.torvilor.cocopony.mi";
      commonTemplate.RATE_NEW_VERSION_RATE_AGAIN = false;
      commonTemplate.URL_MOREGAME_DEF = "market://search?q=libiitech&c=apps";
      msData.Add(commonTemplate.key, commonTemplate);
      // Fifteenth entry. It is identical to the sixth apart from its key.
      commonTemplate = new CommonTemplate();
      commonTemplate.key = "MIGU";
      commonTemplate.URL_LIKE_US = "https://v.douyin.com/example/";
      commonTemplate.URL_FOR_PARENTS = "https://www.torvilor.com/for_parents_android_zh.html";
      commonTemplate.UR_PRIVACY = "https://www.torvilor.com/privacy_policy_zh.html";
      commonTemplate.FACEBOOK_APPID = "YOUR_FACEBOOK_APP_ID";
      commonTemplate.SAVETO_ALBUM_FOLDER = "cocopony";
      commonTemplate.PACKAGE_NAME = "com.torvilor.cocopony";
      commonTemplate.DESCRIPTION_NAME = "彩虹梦幻小马";
      commonTemplate.THIS_APP_ID = "20180507sc";
      commonTemplate.THIS_APP_STORE_URL = "market://details?id=com.torvilor.cocopony";
      commonTemplate.THIS_APP_STORE_URL_LONG = "market://details?id=com.torvilor.cocopony";
      commonTemplate.EMAIL_FEEDBACK = "contact@torvilor.com|关于 彩虹梦幻小马!(安卓)的反馈 V";
      commonTemplate.EMAIL_SHARE = "|彩虹梦幻小马!|找到一个很好玩的儿童游戏，赶快下载下来玩玩吧!\n\n 这是下载地址: 时尚购物达人2market://details?id=com.torvilor.cocopony|";
      commonTemplate.RATE_TITLE = "";
      commonTemplate.RATE_MESSAGE = "If you like this game please rate it to keep free updates coming. Thanks!";
      commonTemplate.RATE_URL = "market://details?id=com.torvilor.cocopony";
      commonTemplate.RATE_NEW_VERSION_RATE_AGAIN = false;
      commonTemplate.URL_MOREGAME_DEF = "market://search?q=libiitech&c=apps";
      msData.Add(commonTemplate.key, commonTemplate);
      // Sixteenth entry. It is identical to the sixth apart from its key.
      commonTemplate = new CommonTemplate();
      commonTemplate.key = "YUNOS";
      commonTemplate.URL_LIKE_US = "https://v.douyin.com/example/";
      commonTemplate.URL_FOR_PARENTS = "https://www.torvilor.com/for_parents_android_zh.html";
      commonTemplate.UR_PRIVACY = "https://www.torvilor.com/privacy_policy_zh.html";
      commonTemplate.FACEBOOK_APPID = "YOUR_FACEBOOK_APP_ID";
      commonTemplate.SAVETO_ALBUM_FOLDER = "cocopony";
      commonTemplate.PACKAGE_NAME = "com.torvilor.cocopony";
      commonTemplate.DESCRIPTION_NAME = "彩虹梦幻小马";
      commonTemplate.THIS_APP_ID = "20180507sc";
      commonTemplate.THIS_APP_STORE_URL = "market://details?id=com.torvilor.cocopony";
      commonTemplate.THIS_APP_STORE_URL_LONG = "market://details?id=com.torvilor.cocopony";
      commonTemplate.EMAIL_FEEDBACK = "contact@torvilor.com|关于 彩虹梦幻小马!(安卓)的反馈 V";
      commonTemplate.EMAIL_SHARE = "|彩虹梦幻小马!|找到一个很好玩的儿童游戏，赶快下载下来玩玩吧!\n\n 这是下载地址: 时尚购物达人2market://details?id=com.torvilor.cocopony|";
      commonTemplate.RATE_TITLE = "";
      commonTemplate.RATE_MESSAGE = "If you like this game please rate it to keep free updates coming. Thanks!";
      commonTemplate.RATE_URL = "market://details?id=com.torvilor.cocopony";
      commonTemplate.RATE_NEW_VERSION_RATE_AGAIN = false;
      commonTemplate.URL_MOREGAME_DEF = "market://search?q=libiitech&c=apps";
      msData.Add(commonTemplate.key, commonTemplate);
      // Seventeenth entry. It is identical to the sixth apart from its key.
      commonTemplate = new CommonTemplate();
      commonTemplate.key = "M360";
      commonTemplate.URL_LIKE_US = "https://v.douyin.com/example/";
      commonTemplate.URL_FOR_PARENTS = "https://www.torvilor.com/for_parents_android_zh.html";
      commonTemplate.UR_PRIVACY = "https://www.torvilor.com/privacy_policy_zh.html";
      commonTemplate.FACEBOOK_APPID = "YOUR_FACEBOOK_APP_ID";
      commonTemplate.SAVETO_ALBUM_FOLDER = "cocopony";
      commonTemplate.PACKAGE_NAME = "com.torvilor.cocopony";
      commonTemplate.DESCRIPTION_NAME = "彩虹梦幻小马";
      commonTemplate.THIS_APP_ID = "20180507sc";
      commonTemplate.THIS_APP_STORE_URL = "market://details?id=com.torvilor.cocopony";
      commonTemplate.THIS_APP_STORE_URL_LONG = "market://details?id=com.torvilor.cocopony";
      commonTemplate.EMAIL_FEEDBACK = "contact@torvilor.com|关于 彩虹梦幻小马!(安卓)的反馈 V";
      commonTemplate.EMAIL_SHARE = "|彩虹梦幻小马!|找到一个很好玩的儿童游戏，赶快下载下来玩玩吧!\n\n 这是下载地址: 时尚购物达人2market://details?id=com.torvilor.cocopony|";
      commonTemplate.RATE_TITLE = "";
      commonTemplate.RATE_MESSAGE = "If you like this game please rate it to keep free updates coming. Thanks!";
      commonTemplate.RATE_URL = "market://details?id=com.torvilor.cocopony";
      commonTemplate.RATE_NEW_VERSION_RATE_AGAIN = false;
      commonTemplate.URL_MOREGAME_DEF = "market://search?q=libiitech&c=apps";
      msData.Add(commonTemplate.key, commonTemplate);
      // Eighteenth entry. It has its own package suffix, and that suffix differs from the text of
      // its key.
      commonTemplate = new CommonTemplate();
      commonTemplate.key = "ALI";
      commonTemplate.URL_LIKE_US = "https://v.douyin.com/example/";
      commonTemplate.URL_FOR_PARENTS = "https://www.torvilor.com/for_parents_android_zh.html";
      commonTemplate.UR_PRIVACY = "https://www.torvilor.com/privacy_policy_zh.html";
      commonTemplate.FACEBOOK_APPID = "YOUR_FACEBOOK_APP_ID";
      commonTemplate.SAVETO_ALBUM_FOLDER = "cocopony";
      commonTemplate.PACKAGE_NAME = "com.torvilor.cocopony.uc";
      commonTemplate.DESCRIPTION_NAME = "彩虹梦幻小马";
      commonTemplate.THIS_APP_ID = "20180507sc";
      commonTemplate.THIS_APP_STORE_URL = "market://details?id=com.torvilor.cocopony.uc";
      commonTemplate.THIS_APP_STORE_URL_LONG = "market://details?id=com.torvilor.cocopony.uc";
      commonTemplate.EMAIL_FEEDBACK = "contact@torvilor.com|关于 彩虹梦幻小马!(安卓)的反馈 V";
      commonTemplate.EMAIL_SHARE = "|彩虹梦幻小马!|找到一个很好玩的儿童游戏，赶快下载下来玩玩吧!\n\n 这是下载地址: 时尚购物达人2market://details?id=com.torvilor.cocopony.uc|";
      commonTemplate.RATE_TITLE = "";
      commonTemplate.RATE_MESSAGE = "If you like this game please rate it to keep free updates coming. Thanks!";
      commonTemplate.RATE_URL = "market://details?id=com.torvilor.cocopony.uc";
      commonTemplate.RATE_NEW_VERSION_RATE_AGAIN = false;
      commonTemplate.URL_MOREGAME_DEF = "market://search?q=libiitech&c=apps";
      msData.Add(commonTemplate.key, commonTemplate);
      // Nineteenth entry. It has its own package suffix, repeated in the store URIs, the share
      // text and RATE_URL.
      commonTemplate = new CommonTemplate();
      commonTemplate.key = "WANDOUJIA";
      commonTemplate.URL_LIKE_US = "https://v.douyin.com/example/";
      commonTemplate.URL_FOR_PARENTS = "https://www.torvilor.com/for_parents_android_zh.html";
      commonTemplate.UR_PRIVACY = "https://www.torvilor.com/privacy_policy_zh.html";
      commonTemplate.FACEBOOK_APPID = "YOUR_FACEBOOK_APP_ID";
      commonTemplate.SAVETO_ALBUM_FOLDER = "cocopony";
      commonTemplate.PACKAGE_NAME = "com.torvilor.cocopony.wdj";
      commonTemplate.DESCRIPTION_NAME = "彩虹梦幻小马";
      commonTemplate.THIS_APP_ID = "20180507sc";
      commonTemplate.THIS_APP_STORE_URL = "market://details?id=com.torvilor.cocopony.wdj";
      commonTemplate.THIS_APP_STORE_URL_LONG = "market://details?id=com.torvilor.cocopony.wdj";
      commonTemplate.EMAIL_FEEDBACK = "contact@torvilor.com|关于 彩虹梦幻小马!(安卓)的反馈 V";
      commonTemplate.EMAIL_SHARE = "|彩虹梦幻小马!|找到一个很好玩的儿童游戏，赶快下载下来玩玩吧!\n\n 这是下载地址: 时尚购物达人2market://details?id=com.torvilor.cocopony.wdj|";
      commonTemplate.RATE_TITLE = "";
      commonTemplate.RATE_MESSAGE = "If you like this game please rate it to keep free updates coming. Thanks!";
      commonTemplate.RATE_URL = "market://details?id=com.torvilor.cocopony.wdj";
      commonTemplate.RATE_NEW_VERSION_RATE_AGAIN = false;
      commonTemplate.URL_MOREGAME_DEF = "market://search?q=libiitech&c=apps";
      msData.Add(commonTemplate.key, commonTemplate);
      // Twentieth entry. It is identical to the sixth apart from its key, which is the only
      // lowercase key in the table. Lookups are case-sensitive, so Tem("UNKNOWN") returns null.
      commonTemplate = new CommonTemplate();
      commonTemplate.key = "unknown";
      commonTemplate.URL_LIKE_US = "https://v.douyin.com/example/";
      commonTemplate.URL_FOR_PARENTS = "https://www.torvilor.com/for_parents_android_zh.html";
      commonTemplate.UR_PRIVACY = "https://www.torvilor.com/privacy_policy_zh.html";
      commonTemplate.FACEBOOK_APPID = "YOUR_FACEBOOK_APP_ID";
      commonTemplate.SAVETO_ALBUM_FOLDER = "cocopony";
      commonTemplate.PACKAGE_NAME = "com.torvilor.cocopony";
      commonTemplate.DESCRIPTION_NAME = "彩虹梦幻小马";
      commonTemplate.THIS_APP_ID = "20180507sc";
      commonTemplate.THIS_APP_STORE_URL = "market://details?id=com.torvilor.cocopony";
      commonTemplate.THIS_APP_STORE_URL_LONG = "market://details?id=com.torvilor.cocopony";
      commonTemplate.EMAIL_FEEDBACK = "contact@torvilor.com|关于 彩虹梦幻小马!(安卓)的反馈 V";
      commonTemplate.EMAIL_SHARE = "|彩虹梦幻小马!|找到一个很好玩的儿童游戏，赶快下载下来玩玩吧!\n\n 这是下载地址: 时尚购物达人2market://details?id=com.torvilor.cocopony|";
      commonTemplate.RATE_TITLE = "";
      commonTemplate.RATE_MESSAGE = "If you like this game please rate it to keep free updates coming. Thanks!";
      commonTemplate.RATE_URL = "market://details?id=com.torvilor.cocopony";
      commonTemplate.RATE_NEW_VERSION_RATE_AGAIN = false;
      commonTemplate.URL_MOREGAME_DEF = "market://search?q=libiitech&c=apps";
      msData.Add(commonTemplate.key, commonTemplate);
      // Twenty-first entry. It is the only one whose package id changes the stem itself rather
      // than appending a suffix to the base id.
      commonTemplate = new CommonTemplate();
      commonTemplate.key = "TOUTIAO";
      commonTemplate.URL_LIKE_US = "https://v.douyin.com/example/";
      commonTemplate.URL_FOR_PARENTS = "https://www.torvilor.com/for_parents_android_zh.html";
      commonTemplate.UR_PRIVACY = "https://www.torvilor.com/privacy_policy_zh.html";
      commonTemplate.FACEBOOK_APPID = "YOUR_FACEBOOK_APP_ID";
      commonTemplate.SAVETO_ALBUM_FOLDER = "cocopony";
      commonTemplate.PACKAGE_NAME = "com.torvilor.cocoponyml.toutiao";
      commonTemplate.DESCRIPTION_NAME = "彩虹梦幻小马";
      commonTemplate.THIS_APP_ID = "20180507sc";
      commonTemplate.THIS_APP_STORE_URL = "market://details?id=com.torvilor.cocoponyml.toutiao";
      commonTemplate.THIS_APP_STORE_URL_LONG = "market://details?id=com.torvilor.cocoponyml.toutiao";
      commonTemplate.EMAIL_FEEDBACK = "contact@torvilor.com|关于 彩虹梦幻小马!(安卓)的反馈 V";
      commonTemplate.EMAIL_SHARE = "|彩虹梦幻小马!|找到一个很好玩的儿童游戏，赶快下载下来玩玩吧!\n\n 这是下载地址: 时尚购物达人2market://details?id=com.torvilor.cocoponyml.toutiao|";
      commonTemplate.RATE_TITLE = "";
      commonTemplate.RATE_MESSAGE = "If you like this game please rate it to keep free updates coming. Thanks!";
      commonTemplate.RATE_URL = "market://details?id=com.torvilor.cocoponyml.toutiao";
      commonTemplate.RATE_NEW_VERSION_RATE_AGAIN = false;
      commonTemplate.URL_MOREGAME_DEF = "market://search?q=libiitech&c=apps";
      msData.Add(commonTemplate.key, commonTemplate);
      // Twenty-second and last entry. It has its own suffixed package id.
      commonTemplate = new CommonTemplate();
      commonTemplate.key = "XYX233";
      commonTemplate.URL_LIKE_US = "https://v.douyin.com/example/";
      commonTemplate.URL_FOR_PARENTS = "https://www.torvilor.com/for_parents_android_zh.html";
      commonTemplate.UR_PRIVACY = "https://www.torvilor.com/privacy_policy_zh.html";
      commonTemplate.FACEBOOK_APPID = "YOUR_FACEBOOK_APP_ID";
      commonTemplate.SAVETO_ALBUM_FOLDER = "cocopony";
      commonTemplate.PACKAGE_NAME = "com.torvilor.cocopony.xyx233";
      commonTemplate.DESCRIPTION_NAME = "彩虹梦幻小马";
      commonTemplate.THIS_APP_ID = "20180507sc";
      commonTemplate.THIS_APP_STORE_URL = "market://details?id=com.torvilor.cocopony.xyx233";
      commonTemplate.THIS_APP_STORE_URL_LONG = "market://details?id=com.torvilor.cocopony.xyx233";
      commonTemplate.EMAIL_FEEDBACK = "contact@torvilor.com|关于 彩虹梦幻小马!(安卓)的反馈 V";
      commonTemplate.EMAIL_SHARE = "|彩虹梦幻小马!|找到一个很好玩的儿童游戏，赶快下载下来玩玩吧!\n\n 这是下载地址: 时尚购物达人2market://details?id=com.torvilor.cocopony.xyx233|";
      commonTemplate.RATE_TITLE = "";
      commonTemplate.RATE_MESSAGE = "If you like this game please rate it to keep free updates coming. Thanks!";
      commonTemplate.RATE_URL = "market://details?id=com.torvilor.cocopony.xyx233";
      commonTemplate.RATE_NEW_VERSION_RATE_AGAIN = false;
      commonTemplate.URL_MOREGAME_DEF = "market://search?q=libiitech&c=apps";
      // The final Add. After it the table holds twenty-two distinct keys, so no Add in this method
      // throws for duplicates.
      msData.Add(commonTemplate.key, commonTemplate);
    }
    // Reached on every call, and always returns the same populated dictionary instance.
    return msData;
  }

  /// <summary>
  /// Exact-key lookup. The arguments are joined with ':' and no trailing separator is added, unlike
  /// the prefix in Lis. The method returns the shared record for that key or null.
  /// </summary>
  public static CommonTemplate Tem(params object[] keys)
  {
    // Ensures the registry is populated before the lookup below.
    Dic();

    // Calling with no arguments throws IndexOutOfRangeException here, and a null argument throws
    // NullReferenceException at ToString. Tem("A") builds "A", and Tem("A", 1) builds "A:1".
    var keyBuilder = new System.Text.StringBuilder(keys[0].ToString());
    if (keys.Length > 1)
    {
      // Adds ':' before each argument after the first, so separators appear only between parts.
      // Three arguments "A", "B", "C" give "A:B:C".
      for (int i = 1; i < keys.Length; i++) keyBuilder.Append(":").Append(keys[i].ToString());
    }
    CommonTemplate commonTemplate;
    // Uses the dictionary's default ordinal, case-sensitive comparer, so the joined string must
    // match a stored key exactly.
    if (msData.TryGetValue(keyBuilder.ToString(), out commonTemplate))
    {
      return commonTemplate;
    }
    // Returned on any miss, including every multi-argument call against the built-in keys, since
    // none of them contains ':'. Callers must check for null before reading fields.
    return null;
  }
}
