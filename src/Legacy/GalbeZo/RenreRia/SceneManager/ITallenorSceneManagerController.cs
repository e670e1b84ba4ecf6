using UnityEngine;

namespace RenreRia.SceneManagement
{
	/// <summary>
	/// The controller that runs the scene managers: scene roots, camera, gestures and the scene life-cycle callbacks.
	/// </summary>
	public interface ITallenorSceneManagerController
	{
		// Scene life-cycle
		void OnSceneWillEnter(TallenorSceneManagerBase pSceneManager);
		void OnSceneDidEnter(TallenorSceneManagerBase pSceneManager);
		void OnSceneWillExit(TallenorSceneManagerBase pSceneManager);
		void OnSceneDidExit(TallenorSceneManagerBase pSceneManager);

		bool IsReadyForSceneInit { get; }
		bool IsReadyForScenePlay { get; }
		bool IsReadyForSceneExit { get; }

		// Scene roots
		Camera SceneMainCamera { get; }
		Transform SceneContentRootTrans { get; }
		Transform SceneBackgroundRootTrans { get; }
		Transform SceneUIRootTrans { get; }

		// Gesture recognizers
		TapRecognizer GestureTapRecognizer { get; }
		DragRecognizer GestureDragRecognizer { get; }
		PinchRecognizer GesturePinchRecognizer { get; }
		SwipeRecognizer GestureSwipeRecognizer { get; }
		DragRecognizer GestureTwoFingerDragRecognizer { get; }
		FingerDownDetector GestureFingerDownRecognizer { get; }
		FingerUpDetector GestureFingerUpRecognizer { get; }
		LongPressRecognizer GestureLongPressRecognizer { get; }

		// Sound
		bool MusicIsOn { get; set; }
	}
}
