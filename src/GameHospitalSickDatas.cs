/*
 * Holds the data for one spot on the patient that tools test against: its sick type, plus optional
 * setup that runs once in Start. With isNeedInitPosition set, it places this UI object over a
 * fixed 3D world point. With isNeedRandomChildSprite set, it picks a random sprite for its child
 * according to hospitalType, and for thorns and wounds it records the pick in mThornIndex.
 */
using UnityEngine;

public class GameHospitalSickDatas : MonoBehaviour
{
    public GameHospitalSickType mSickType;
    public bool isNeedInitPosition;
    public Vector3 mWoldPointVec;
    public bool isNeedRandomChildSprite;
    public HospitalRandomType hospitalType;
    public int mThornIndex;
    public GameObject targetUISpriteObj;
    /// <summary>
    /// Filled in Start from targetUISpriteObj's UISprite, and stays null when that object is not
    /// set.
    /// </summary>
    public UISprite targetEffectSprite{get;set;}
    public ParticleSystem targetEffectParticle;
    

	void Start ()     
    {
        if(targetUISpriteObj != null)
        {
            targetEffectSprite = targetUISpriteObj.GetComponent<UISprite>();
        }

        if(isNeedInitPosition)
        {
            ResetTransPosition();
        }

        if(isNeedRandomChildSprite)
        {
            ResetChildSprite();
        }
    }

    // reset trans position
    private void ResetTransPosition()
    {
        // The world point is projected with the main camera, its depth is dropped, and the result
        // is unprojected with the UI camera found in the parents, so the element lands over that
        // point on screen. z is zeroed again afterwards to keep the element on the UI plane.
        Vector3 pScreenPos = Camera.main.WorldToScreenPoint(mWoldPointVec);
        pScreenPos = new Vector3(pScreenPos.x,pScreenPos.y,0f);
        pScreenPos = transform.GetComponentInParent<Camera>().ScreenToWorldPoint(pScreenPos);
        pScreenPos = new Vector3(pScreenPos.x,pScreenPos.y,0f);
        transform.position = pScreenPos;
    }

    private void ResetChildSprite()
    {
        string[] pSpriteNames;
        int pRandomIndex = 0;

        switch (hospitalType)
        {
            case HospitalRandomType.ThronType:
                pSpriteNames = new string[2]{"Hospital_Thorn_2","Hospital_Thorn_1"};
                // Random.Range with int bounds excludes the maximum, so the index is 0 or 1.
                mThornIndex = Random.Range(0,pSpriteNames.Length);
                UISprite pThornUISprite = gameObject.GetComponentInChildren<UISprite>();
                pThornUISprite.spriteName = pSpriteNames[mThornIndex];
                pThornUISprite.MakePixelPerfect();
                // The x offset grows with the index: 0 gives x = 6, and 1 gives x = 15.
                pThornUISprite.transform.localPosition = new Vector3(9 * mThornIndex + 6,0,0);
                break;

                case HospitalRandomType.BlotType:
                pSpriteNames = new string[3];
                for(int i = 0;i < 3;i++)
                {
                    // These names are numbered 1 to 3, while the woundplast names below run from 0
                    // to 6.
                    pSpriteNames[i] = "Hospital_Blot_" + (i + 1).ToString();
                }
                pRandomIndex = Random.Range(0,pSpriteNames.Length);
                UISprite pBlotUISprite = gameObject.GetComponentInChildren<UISprite>();
                pBlotUISprite.spriteName = pSpriteNames[pRandomIndex];
                pBlotUISprite.MakePixelPerfect();
                break;

                case HospitalRandomType.WoundPlastType:
                pSpriteNames = new string[7];
                for(int i = 0;i < 7;i++)
                {
                    pSpriteNames[i] = "Hospital_woundplast_" + (i).ToString();
                }
                pRandomIndex = Random.Range(0,pSpriteNames.Length);
                UISprite pWoundPLastUISprite = gameObject.GetComponentInChildren<UISprite>();
                pWoundPLastUISprite.spriteName = pSpriteNames[pRandomIndex];
                pWoundPLastUISprite.MakePixelPerfect();
                break;

                case HospitalRandomType.WoundType:
                pSpriteNames = new string[2]{"Hospital_hurt_0","Hospital_hurt_1"};
                // mThornIndex is reused here to store which wound sprite was chosen.
                mThornIndex = Random.Range(0,pSpriteNames.Length);
                UISprite pWoundUISprite = gameObject.GetComponentInChildren<UISprite>();
                pWoundUISprite.spriteName = pSpriteNames[mThornIndex];
                pWoundUISprite.MakePixelPerfect();
                break;

            default:
                break;
        }
    }
}
