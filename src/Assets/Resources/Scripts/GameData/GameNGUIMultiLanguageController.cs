/*
 * Swaps an NGUI texture for the image that matches the current game language. On Start it maps
 * each of six languages to a Resources name set in the inspector. It then loads the texture for
 * the language that GamePluginManager reports. The language is read only once, so a later language
 * change is not applied to a live object.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameNGUIMultiLanguageController : MonoBehaviour
{
    public string targetEnResName;
    public string targetChsResName;
    public string targetChtResName;
    public string targetJapResName;
    public string targetKorResName;
    public string targetRusResName;

    private Dictionary<GameLanguage, string> selfResData;
    private UITexture selfUITexture;
    private Vector3 selfRecordScale;

    private void Start()
    {
        // The scale is saved before MakePixelPerfect runs. It is restored afterwards, so only the
        // texture's pixel size changes and not the object's scale.
        selfRecordScale = transform.localScale;

        selfResData = new Dictionary<GameLanguage, string>();
        selfResData.Add(GameLanguage.English, targetEnResName);
        selfResData.Add(GameLanguage.ChineseSimplified, targetChsResName);
        selfResData.Add(GameLanguage.ChineseTraditional, targetChtResName);
        selfResData.Add(GameLanguage.Japanese, targetJapResName);
        selfResData.Add(GameLanguage.Korean, targetKorResName);
        selfResData.Add(GameLanguage.Russia, targetRusResName);
        selfUITexture = transform.GetComponent<UITexture>();

        SetTargetLangeuageRes();
    }

    private void SetTargetLangeuageRes()
    {
        GameLanguage curLanguage = GamePluginManager.ShareManager.Language;
        // For a language outside the six registered here, the texture assigned in the scene is
        // kept.
        if (!selfResData.ContainsKey(curLanguage))
        {
            return;
        }

        string targetResName = selfResData[curLanguage];
        // The name is a path under a Resources folder, without a file extension.
        selfUITexture.mainTexture = Resources.Load<Texture2D>(targetResName);
        selfUITexture.MakePixelPerfect();

        transform.localScale = selfRecordScale;
    }
}
