/*
 * Shared static helpers. They include a persistent helper GameObject created on first use of the
 * class, and a coroutine that unloads unused assets and then runs a garbage collection. The rest
 * are small utilities: screen or viewport to world conversion, raycast picking, UI texture fading
 * and cropping, child creation, component lookup up the hierarchy, camera-filling placement, and
 * angle, sign and random-pick math. The helper object survives scene loads, so ShareGlobalHelper
 * can host coroutines across scenes. mAssetIsCleaning keeps cleanups from overlapping.
 */
using System;
using System.Collections;

using UnityEngine;

namespace RenreRia.GlobalCommon
{
    // 全局帮助类
    [AddComponentMenu("")] // 这里添加这样一个属性是因为这是一个唯一的对象，不要通过编辑器添加到任何游戏对象中
    public class TallenorGlobalHelper : MonoBehaviour
    {
        
    }

    /// <summary>
    /// 全局定义。
    /// </summary>
    public class TallenorGlobalDefs
    { 
        #region 全局变量

        // 全局游戏对象帮助组件
        private static GameObject mSharedHelperObject;

        // 全局游戏对象帮助组件
        private static TallenorGlobalHelper mShareGlobalHelper;

        // 是否正在清理资源
        private static bool mAssetIsCleaning;

        // 设置的音乐开关
        public static bool Settings_MusicIsOn{ get; set; }

        #endregion

        #region 私有变量

        // 资源名 - 白色背景图片(由于静态构造函数相对其他内容较早，所以放这里)
        public static string ResourceName_TextureWhite = "texture_fade_white";

        #endregion

        // 构造函数
        static TallenorGlobalDefs()
        {
            // 初始化全局帮助对象
            mSharedHelperObject = new GameObject("_TallenorGlobalHelper");
            // The static constructor runs once, before the first access to any static member, so
            // the helper object and its component exist whenever the properties below are read.
            mShareGlobalHelper = mSharedHelperObject.AddComponent<TallenorGlobalHelper>();
            // Keeps the helper object alive across scene loads. Without this, the next level load
            // would destroy it and the properties would return destroyed objects.
            GameObject.DontDestroyOnLoad(mSharedHelperObject);
        }

        #region 外部接口

        // 全局游戏对象帮助组件
        public static GameObject SharedHelperObject
        {
            get
            {
                return mSharedHelperObject;
            }
        }

        // 全局游戏对象帮助组件
        public static TallenorGlobalHelper ShareGlobalHelper
        {
            get
            {
                return mShareGlobalHelper;
            }
        } 



        // 清理无效资源
        public static IEnumerator CleanUnusedAssets()
        {
            // 同时只能有一个进行，保证清理过程不受阻
            if (mAssetIsCleaning)
            {
                // A call made while another cleanup is running ends at once without waiting for
                // it. A caller therefore cannot assume a cleanup has finished when its own call
                // completes.
                yield break;
            }
            // The flag is set before the first yield, so a second coroutine started in the same
            // frame already sees it.
            mAssetIsCleaning = true;
            
            float tmpStartTime = Time.time;
            // GC.GetTotalMemory(false) reads the managed heap size without forcing a collection.
            // The before/after difference logged below therefore covers managed bytes only, not
            // native asset memory.
            long tmpMemBeforeClean = GC.GetTotalMemory(false);
            
            // 清理无效资源。
            AsyncOperation tmpRequest = Resources.UnloadUnusedAssets();
            // Waits for Resources.UnloadUnusedAssets to complete, so the managed collection below
            // runs after the asset unload.
            yield return tmpRequest;
            
            // 垃圾处理器进行一次清理
            GC.Collect(GC.MaxGeneration, GCCollectionMode.Optimized);
            
            // 得到清理后的数据
            long tmpMemAfterClean = GC.GetTotalMemory(false);
            
            // console数据
            Debug.Log(Time.frameCount + "[" + (Time.time - tmpStartTime) + "]" + "CleanUnusedAssets : "
                + tmpMemBeforeClean + " - "
                    + tmpMemAfterClean + " = "
                    + (tmpMemBeforeClean - tmpMemAfterClean));

            // 结束标记
            mAssetIsCleaning = false;
        }


        //==================== UIToolBox Extensions

        /// <summary>
        /// input world coordinate from screen coordinate. x, y from pScreenPos and z from pZ 
        /// </summary>
        /// <param name="pCamera"></param>
        /// <param name="pScreenPos"></param>
        /// <param name="pZ"></param>
        /// <returns></returns>
        public static Vector3 GetWorldPos(Camera pCamera, Vector2 pScreenPos, float pZ)
        {  
            // Intersects the camera ray with the plane z = pZ; t is the distance along the ray to
            // that plane. The ray's direction.z must be nonzero, meaning the ray cannot be
            // parallel to that plane. Example: origin z -10, direction z 1 and pZ 0 give t = 10.
            Ray ray = pCamera.ScreenPointToRay(pScreenPos);  
            var t = (pZ - ray.origin.z) / ray.direction.z;          
            return ray.GetPoint(t);  
        }  
        

        
        // prepare the game object's camera for ng gui's camera input proxy
        public static GameObject PickObject(Camera pCamera, Vector2 pScreenPos, int layerMask = -5)
        {
            RaycastHit tmpRaycastHit;
            // The default mask -5 has every bit set except bit 2, so colliders on layer 2 are
            // skipped. The ray has unlimited length, and the nearest collider hit is returned.
            if (Physics.Raycast(pCamera.ScreenPointToRay(pScreenPos), out tmpRaycastHit, Mathf.Infinity, layerMask))
            {
                return tmpRaycastHit.collider.gameObject;
            }
            // Null means nothing on the masked layers was hit.
            return null;
        }

        //==================== Camera Operation Extensions
        

        /// <summary>
        /// input world coordinate from screen coordinate. x, y from pViewportPos and z from pZ 
        /// </summary>
        /// <param name="pCamera"></param>
        /// <param name="pViewportPos"></param>
        /// <param name="pZ"></param>
        /// <returns></returns>
        public static Vector3 GetWorldPosFromViewport(Camera pCamera, Vector2 pViewportPos, float pZ)
        {
            Ray tmpRay = pCamera.ViewportPointToRay(pViewportPos);
            // The same plane intersection as GetWorldPos, but pViewportPos is in viewport units,
            // where (0,0) is bottom-left and (1,1) is top-right.
            var tmpT = (pZ - tmpRay.origin.z) / tmpRay.direction.z;
            return tmpRay.GetPoint(tmpT);
        }

        
        // prepare the game object's camera for ng gui's camera input proxy
        public static GameObject PickObjectFromViewport(Camera pCamera, Vector2 pViewportPos, int layerMask = -5)
        {
            RaycastHit tmpRaycastHit;
            // The viewport-coordinate version of PickObject, with the same default mask.
            if (Physics.Raycast(pCamera.ViewportPointToRay(pViewportPos), out tmpRaycastHit, Mathf.Infinity, layerMask))
            {
                return tmpRaycastHit.collider.gameObject;
            }
            return null;
        }

        //==================== UI Operation Extensions

        // 效果控制UI贴图透明度
        public static IEnumerator EaseUITexture(UITexture pUiTexture, float pDuration, bool pEasingIn)
        {
            // A null texture ends the coroutine at once, so callers can yield on it without
            // checking first.
            if (pUiTexture == null)
            {
                yield break;
            }

            // 成目标透明度。
            float tmpTargetAlpha = pEasingIn ? 1.0f : 0.0f;
            
            // 透明度渐变.
            Material tmpUiWidgetMaterial = pUiTexture.material as Material;
            // The alpha is changed on the material's color, so anything else drawn with this same
            // material object fades too.
            Color tmpUiColor = tmpUiWidgetMaterial.color;

            float tmpTime = 0.0f;
            // Each frame lerps from the current alpha toward the target with t = elapsed /
            // pDuration. Lerp clamps t to 1, so alpha lands exactly on the target once elapsed
            // time reaches pDuration. Example: pDuration 0.5, fading in from 0 at 0.1 s frames
            // gives alpha 0.2, then 0.52, so the fade runs ahead of a linear one.
            while (tmpUiColor.a != tmpTargetAlpha)
            {
                yield return new WaitForEndOfFrame();

                tmpTime += Time.deltaTime;
                tmpUiColor.a = Mathf.Lerp(tmpUiColor.a, tmpTargetAlpha, tmpTime / pDuration);

                tmpUiWidgetMaterial.color = tmpUiColor;
            }
            // Logo一定要对应目的透明度。
            tmpUiColor.a = tmpTargetAlpha;
            // Reassigning the target also covers the case where alpha already matched and the loop
            // never ran.
            tmpUiWidgetMaterial.color = tmpUiColor;
        }
        

        // 正常化UITexture比例
        public static void NormalizeUITextureUVRect(UITexture pUiTexture, bool pUseParentScale = false)
        {
            //平铺时，检测uv coordinate是否logo需要的Rect
            Vector3 tmpUiScale = pUiTexture.transform.lossyScale;
            // With pUseParentScale, the parent's world scale times this widget's local scale
            // replaces lossyScale. Without a parent, lossyScale is kept.
            if (pUseParentScale && pUiTexture.transform.parent != null)
            {
                tmpUiScale = Vector3.Scale(pUiTexture.transform.parent.lossyScale, pUiTexture.transform.localScale);
            }

            // mainTexture must be set before this is called, because its width and height are read
            // below.
            Texture tmpTexture = pUiTexture.mainTexture;

            float tmpScreenWHR, tmpTextureWHR;
            // The widget's aspect as drawn, with width and height multiplied by their scales. Abs
            // keeps a mirrored (negative) scale from flipping the comparison.
            tmpScreenWHR = Mathf.Abs(tmpUiScale.x * pUiTexture.width / (tmpUiScale.y * pUiTexture.height));
            tmpTextureWHR = (float)tmpTexture.width / tmpTexture.height;
            // The wider of the two aspects decides which axis is trimmed, keeping the centre.
            // Example: drawn aspect 2.0 and texture aspect 1.0 give factor 0.5 and uvRect (0,
            // 0.25, 1, 0.5), which is the middle half of the height.
            if (tmpScreenWHR > tmpTextureWHR)
            {
                float factor = tmpTextureWHR / tmpScreenWHR;
                pUiTexture.uvRect = new Rect(0.0f, (1.0f - factor) / 2, 1.0f, factor);
            }
            else
            {
                float factor = tmpScreenWHR / tmpTextureWHR;
                pUiTexture.uvRect = new Rect((1.0f - factor) / 2, 0.0f, factor, 1.0f);
            }
        }


        // 添加子节点
        public static GameObject AddChild(GameObject pParent, string pName = null, GameObject pPrefab = null)
        {
            // 创建好以后本地化数据;
            GameObject retVal = (pPrefab == null) ? new GameObject() : GameObject.Instantiate(pPrefab) as GameObject;

            // A null or empty name keeps the default name from new GameObject or Instantiate.
            if (!string.IsNullOrEmpty(pName))
            {
                retVal.name = pName;
            }

            // With no parent, the object stays at the root with its prefab or default transform
            // and layer.
            if (pParent != null)
            {
                Transform tTransform = retVal.transform;
                // Setting parent on the transform keeps the world position, so the local position,
                // rotation and scale are reset right after to sit exactly on the parent. The layer
                // is copied so the child matches the parent for cameras and raycasts.
                tTransform.parent = pParent.transform;
                tTransform.localPosition = Vector3.zero;
                tTransform.localRotation = Quaternion.identity;
                tTransform.localScale = Vector3.one;
                retVal.layer = pParent.layer;
            }
            return retVal;
        }


        /// <summary>
        /// Shorthand for instantiating pPrefab under pParent without renaming it.
        /// </summary>
        public static GameObject AddChild(GameObject pParent, GameObject pPrefab)
        {
            return AddChild(pParent, null, pPrefab);
        }



        // 查找游戏对象最近的父对象
        public static T FindInParents<T>(GameObject pGo) where T : Component
        {
            if (pGo == null)
            {
                return null;
            }

            // The object itself is checked first, so a component on pGo wins over any on its
            // ancestors.
            T comp = pGo.GetComponent<T>();
            
            if (comp == null)
            {
                // Walks up one parent at a time until a T is found or the root has been passed;
                // null means none exists in the chain.
                for (Transform t = pGo.transform.parent; (comp==null) && (t != null); t = t.parent)
                {
                    comp = t.gameObject.GetComponent<T>();
                }
            }
            return comp;
        }
        


        // 调整目标坐标相关数据为摄像机视图填充，用于移动游戏对象
        public static void AdjustTransformToFillCameraViewArea(Transform pTrans, Camera pCamera, float pDistance, float pFillRatio)
        {
            // 坐标位置直接转换，不受图片比例影响.
            pTrans.position = pCamera.ScreenToWorldPoint(
                new Vector3(pCamera.pixelWidth / 2, pCamera.pixelHeight / 2, pDistance));
            
            // 朝向直接摄像机的朝向.
            pTrans.rotation = pCamera.transform.rotation;
            
            // 缩放要按比例实时变化，为了保证是个面，即x，y缩放比率相当（实际上是一样），z为0.
            float tmpDistance = Vector3.Distance(pTrans.position, pCamera.transform.position);
            
            Vector3 tmpScale = Vector3.one;

            // Frustum height at distance d is 2·d·tan(fov/2), and PI·fov/360 is fov/2 in radians.
            // Example: fov 60, d 10 and pFillRatio 1 give 2·10·tan 30° ≈ 11.55.
            tmpScale.y = Mathf.Tan(Mathf.PI * pCamera.fieldOfView / 360) * tmpDistance * 2 * pFillRatio; //dist*tan(fov/2)*2
            // Width follows the camera's pixel aspect, so x and y fill the same fraction of the
            // view. z keeps 1 from Vector3.one.
            tmpScale.x = tmpScale.y * pCamera.pixelWidth / pCamera.pixelHeight;
            
            pTrans.localScale = tmpScale;
            
        }


        //==================== Math Operation Extensions

        // 角度没有的标的正则化.
        // 从-180到180
        public static float WrapAngle(float pAngle)
        {
            // Shifts by whole turns into [-180, 180], keeping both ends as given. Examples: 370
            // becomes 10, -190 becomes 170, 540 becomes 180.
            while (pAngle > 180)
            {
                pAngle -= 360;
            }

            while (pAngle < -180)
            {
                pAngle += 360;
            }

            return pAngle;
        }

        // 判断浮点数符号是否一样
        public static bool IsSameSign(float pF1, float pF2)
        {
            // Zero matches only zero: (0, 3) and (-2, 0) are false. -0 compares equal to 0, so
            // (-0, 0) is true.
            if ((pF1 < 0.0f && pF2 < 0.0f)
                || (pF1 > 0.0f && pF2 > 0.0f)
                || (pF1 == 0.0f && pF2 == 0.0f))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Randoms the value.
        /// </summary>
        /// <returns>The value.</returns>
        /// <param name="pValues">P values.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        public static T RandomValue<T>(params T[] pValues)
        {
            // The int overload of Random.Range excludes its upper bound, so every index from 0 to
            // Length-1 can be chosen. At least one value must be passed; with an empty array,
            // index 0 is out of range.
            int tmpIndex = UnityEngine.Random.Range(0, pValues.Length); //包含下限，不包含上限
            return pValues[tmpIndex];
        }
        
        #endregion
    }
}
