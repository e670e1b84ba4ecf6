/*
 * Shows ad images on a material that blends two texture slots, cross-fading from the current image
 * to each new one. Start finds the material and switches it to the two-layer shader when that
 * shader is found. While enabled, the component puts DisplayImage into the single static
 * TallenorAdController.DisplayAdCoroutneFunc slot; disabling clears that slot.
 */
using System.Collections;

namespace RenreRia.EmbeddedAdvertising
{
    using UnityEngine;

    [AddComponentMenu("RenreRia/Embedded Advertising/Ad Fade Display")]
    public class TallenorAdFadeDisplay : MonoBehaviour
    {
        public Material adMaterial;
        private void Start()
        {
            if (adMaterial == null)
            {
                if (GetComponent<Renderer>() != null)
                {
                    // Renderer.material gives this renderer its own material instance, so the
                    // fades don't reach other objects that share the asset.
                    adMaterial = GetComponent<Renderer>().material;
                }
                else
                {
                    var tUiWidget = GetComponent<UIWidget>();
                    adMaterial = tUiWidget.material;
                }
            }
            if (adMaterial != null)
            {
                var tNewShader = Shader.Find("CUSTOM/Unlit/Texture (2 Layer)");
                if (tNewShader != null && adMaterial.shader != tNewShader)
                {
                    adMaterial.shader = tNewShader;
                }
            }
        }
	
        private void OnEnable()
        {
            TallenorAdController.DisplayAdCoroutneFunc = DisplayImage;
        }
        private void OnDisable()
        {
            TallenorAdController.DisplayAdCoroutneFunc = null;
        }

        /// <summary>
        /// The code treats a _MixRatio of 0 as showing _MainTex and 1 as showing _SecondTex. The
        /// new texture goes into _MainTex when that slot is empty, otherwise into _SecondTex. The
        /// ratio then eases toward the new slot over one second with SmoothStep, reaching 0.15625
        /// of the way at a quarter of the time. The old slot is cleared at the end, so the next
        /// call uses the other slot. If any of the three properties is missing, nothing changes.
        /// </summary>
        private IEnumerator DisplayImage(Texture2D pNewTexture)
        {
            if (adMaterial == null || !adMaterial.HasProperty("_MixRatio") || !adMaterial.HasProperty("_MainTex") || !adMaterial.HasProperty("_SecondTex"))
            {
                yield break;
            }
            float tMixRatio;
            string tHidedPrority;
            string tPrority;
            if (adMaterial.GetTexture("_MainTex") == null)
            {
                tMixRatio = 1;
                tPrority = "_MainTex";
                tHidedPrority = "_SecondTex";
            } else {
                tMixRatio = 0f;
                tPrority = "_SecondTex";
                tHidedPrority = "_MainTex";
            }
            var tTargetMixRatio = 1f - tMixRatio;
            adMaterial.SetFloat ("_MixRatio", tMixRatio);
            adMaterial.SetTexture(tPrority, pNewTexture);
            
            float time = 0.0f;
            float duration = 1;
            while (time < duration)
            {
                yield return new WaitForEndOfFrame();
                time += Time.deltaTime;
                
                float tDecidedMixRatio = Mathf.SmoothStep (tMixRatio, tTargetMixRatio, time / duration);
                adMaterial.SetFloat ("_MixRatio", tDecidedMixRatio);
            }
            
            adMaterial.SetFloat ("_MixRatio", tTargetMixRatio);
            adMaterial.SetTexture(tHidedPrority, null);
        }
    }   
}
