using System.Collections;
using UnityEngine;
using DG.Tweening;

namespace TORVILOR.MODULE
{
	/// <summary>
	/// Base of the module's popup panels: opens by growing out of where it was called from (mOrigin),
	/// tells the panel when it is open (OnOpenReady), closes by shrinking and destroys itself.
	/// </summary>
	public abstract class BasePanel : MonoBehaviour
	{
		protected const float OpenDuration = 0.3f;
		protected const float CloseDuration = 0.2f;

		// where the panel comes from (null: it grows in place)
		protected Transform mOrigin;

		private bool mIsOpening;
		private bool mIsOpened;
		private bool mIsClosing;

		/// <summary>
		/// A panel that nobody opened opens by itself.
		/// </summary>
		protected virtual IEnumerator Start()
		{
			if (!mIsOpening && !mIsOpened)
			{
				yield return StartCoroutine(Open(mOrigin));
			}
		}

		/// <summary>
		/// Called once the open animation has ended.
		/// </summary>
		protected abstract void OnOpenReady();

		/// <summary>
		/// The open animation: from pFrom (or in place) to the panel's place, from nothing to full size.
		/// </summary>
		protected IEnumerator Open(Transform pFrom)
		{
			if (mIsOpening || mIsOpened || mIsClosing)
			{
				yield break;
			}
			mIsOpening = true;

			Vector3 tScale = transform.localScale;
			Vector3 tPosition = transform.position;
			transform.localScale = Vector3.zero;

			Sequence tSequence = DOTween.Sequence();
			tSequence.Append(transform.DOScale(tScale, OpenDuration).SetEase(Ease.OutBack));
			if (pFrom != null)
			{
				transform.position = pFrom.position;
				tSequence.Join(transform.DOMove(tPosition, OpenDuration));
			}
			yield return tSequence.WaitForCompletion();

			mIsOpening = false;
			mIsOpened = true;
			OnOpenReady();
		}

		/// <summary>
		/// Shrinks the panel away (back to mOrigin when set) and destroys it.
		/// </summary>
		public void Close()
		{
			if (mIsClosing)
			{
				return;
			}
			mIsClosing = true;

			transform.DOKill(false);
			Sequence tSequence = DOTween.Sequence();
			tSequence.Append(transform.DOScale(Vector3.zero, CloseDuration).SetEase(Ease.InSine));
			if (mOrigin != null)
			{
				tSequence.Join(transform.DOMove(mOrigin.position, CloseDuration));
			}
			tSequence.OnComplete(() => Destroy(gameObject));
		}
	}
}
