/*
 * Lazily created shared service that caches one spawned interaction object per feed category and
 * keeps an ordered queue of categories the character will eat. GenerateInteractionObject loads and
 * spawns a category's prefab once and returns the cached instance afterwards. The other lookups
 * and destroy calls work on that same cache. The queue holds each category at most once and its
 * first entry is the next to eat. EatingFoodCategory can only be set to a category that is
 * currently queued.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using RenreRia.GlobalCommon;

public class GameFoodController
{
    private static GameFoodController mSharedInstance;   

    private Dictionary<GameFeedCategory, GameObject> mInteractionObjects;

    private List<GameFeedCategory> mWillEatFoods;

    private GameFeedCategory mEatingFoodCategory;

    public static GameFoodController SharedController
    {
        get
        {
            if (mSharedInstance == null)
            {
                mSharedInstance = new GameFoodController();
            }

            return mSharedInstance;
        }
    }

    /// <summary>
    /// Returns the cached object when there is one; otherwise loads the prefab named for the
    /// category from Resources, adds it under pParent, sets it up and caches it. It returns null
    /// without caching anything when the category has no prefab name or nothing was created.
    /// </summary>
    public GameObject GenerateInteractionObject(GameObject pParent, GameFeedCategory pCategory)
    {
        if (mInteractionObjects == null)
        {
            mInteractionObjects = new Dictionary<GameFeedCategory, GameObject>();
        }

        GameObject tGeneratedObject = null;
        if (mInteractionObjects.ContainsKey(pCategory))
        {
            tGeneratedObject = mInteractionObjects[pCategory];
        }
        else
        {
            string tInteractionPbrafName = GameData.SharedData.GetInteractionPrefabName(pCategory);
            if (string.IsNullOrEmpty(tInteractionPbrafName))
            {
                return null;
            }
            tGeneratedObject = TallenorGlobalDefs.AddChild(pParent, Resources.Load(tInteractionPbrafName, typeof(GameObject)) as GameObject);

            if (tGeneratedObject == null)
            {
                return null;
            }

            if (tGeneratedObject.GetComponent<Animation>() != null)
            {
                // Keeps the spawned object still until something plays its animation on purpose.
                tGeneratedObject.GetComponent<Animation>().playAutomatically = false;
                tGeneratedObject.GetComponent<Animation>().Stop();
            }

            AudioSource tAudioSource = tGeneratedObject.GetComponent<AudioSource>();
            if (tAudioSource != null)
            {
                tAudioSource.enabled = GameMainController.SharedController.MusicIsOn;
            }

            mInteractionObjects.Add(pCategory, tGeneratedObject);
        }

        return tGeneratedObject;
    }

    /// <summary>
    /// Does nothing for a category that was never spawned.
    /// </summary>
    public void DestroyInteractionObject(GameFeedCategory pCategory)
    {
        if (mInteractionObjects != null)
        {
            if (mInteractionObjects.ContainsKey(pCategory))
            {
                GameObject tInstantiationedObject = mInteractionObjects[pCategory];
                if (tInstantiationedObject != null)
                {
                    UnityEngine.Object.Destroy(tInstantiationedObject);
                }

                mInteractionObjects.Remove(pCategory);
            }
        }
    }

    /// <summary>
    /// Asset cleanup is requested only if the cache was ever created.
    /// </summary>
    public void DestroyAllInteractionObjects()
    {
        if (mInteractionObjects != null)
        {
            foreach (KeyValuePair<GameFeedCategory, GameObject> tObject in mInteractionObjects)
            {
                UnityEngine.Object.Destroy(tObject.Value);
            }
            mInteractionObjects.Clear();

			GameMainController.SharedController.RequestCleanAssets();
        }
    }

    public GameObject GetInteractionObject(GameFeedCategory pCategory)
    {
        if (mInteractionObjects != null)
        {
            if (mInteractionObjects.ContainsKey(pCategory))
            {
                return mInteractionObjects[pCategory];
            }
        }

        return null;
    }

    /// <summary>
    /// Reverse lookup by linear scan; returns GameFeedCategory.Non when the object is not cached.
    /// </summary>
    public GameFeedCategory GetObjectCategory(GameObject pObject)
    {
        if (mInteractionObjects != null)
        {
            foreach (KeyValuePair<GameFeedCategory, GameObject> tObject in mInteractionObjects)
            {
                if (tObject.Value == pObject)
                {
                    return tObject.Key;
                }
            }
        }

        return GameFeedCategory.Non;
    }

    /// <summary>
    /// Removing first keeps each category in the queue once and moves it: [A, B] plus A gives [B,
    /// A], and with pInsertToFirst gives [A, B].
    /// </summary>
    public void AddWillEatFood(GameFeedCategory pCategory, bool pInsertToFirst = false)
    {
        if (mWillEatFoods == null)
        {
            mWillEatFoods = new List<GameFeedCategory>();
        }

        if (mWillEatFoods.Contains(pCategory))
        {
            mWillEatFoods.Remove(pCategory);
        }

        if (pInsertToFirst)
        {
            mWillEatFoods.Insert(0, pCategory);
        }
        else
        {
            mWillEatFoods.Add(pCategory);
        }
    }

    public void RemoveWillEatFood(GameFeedCategory pCategory)
    {
        if (mWillEatFoods != null && mWillEatFoods.Contains(pCategory))
        {
            mWillEatFoods.Remove(pCategory);
        }
    }

    public bool HasWantingEatFood(GameFeedCategory pCategory)
    {
        if (mWillEatFoods == null)
        {
            return false;
        }

        return mWillEatFoods.Contains(pCategory);
    }

    public bool HasWillEatFood
    {
        get
        {
            return (mWillEatFoods != null) && (mWillEatFoods.Count > 0);
        }
    }

    /// <summary>
    /// Indexes the first entry without checking, so callers check HasWillEatFood first; an empty or
    /// never-created queue throws.
    /// </summary>
    public GameFeedCategory WillEatFoodCategory
    {
        get
        {
            return mWillEatFoods[0];
        }
    }

    public GameFeedCategory EatingFoodCategory
    {
        get
        {
            return mEatingFoodCategory;
        }

        set
        {
            // Values not in the queue are ignored and the previous eating category stays.
            if ((mWillEatFoods != null) && (mWillEatFoods.Contains(value)))
            {
                mEatingFoodCategory = value;
            }
        }
    }

    public bool IsFoodBeEating(GameFeedCategory pCategory)
    {
        return mEatingFoodCategory == pCategory;
    }

    public void ClearWillEatFood()
    {
        if (mWillEatFoods != null)
        {
            mWillEatFoods.Clear();
        }
    }

    /// <summary>
    /// Returns the point on the line from start to end that stops pOffsetWithCharacter short of
    /// end: for distance 2 and offset 0.6, t is 1.4 / 2 = 0.7. When the points are closer than the
    /// offset, t is negative and Vector3.Lerp clamps it to 0, returning start.
    /// </summary>
    public Vector3 GetInteractObjectTargetPosition(Vector3 pStartPostion, Vector3 pEndPosition, float pOffsetWithCharacter = 0.6f)
    {
        float tTotal = Vector3.Distance(pStartPostion, pEndPosition);
        float tOffset = tTotal - pOffsetWithCharacter;
        return Vector3.Lerp(pStartPostion, pEndPosition, tOffset / tTotal);
    }
}
