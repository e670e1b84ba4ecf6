/*
 * Turns taps and drags into makeup painting on MakeupKit.Target, or into spinning the scene
 * content when a drag starts off the target. Each handler first lets the base class consume the
 * gesture, then ignores gestures inside the controller's UI area, then raycasts to get a texture
 * coordinate to paint. mIsMakeuping and mIsDraging carry a drag's mode from Started through
 * Updated to Ended.
 */
using UnityEngine;

using RenreRia.SceneManagement;
using RenreRia.MakeupSalon;

public class TestMakeupScene : TallenorSceneManagerBase 
{
	private TestMainController mGameController      = null;

	public TallenorMakeupPaintKit MakeupKit { get; set; }
	private bool mIsMakeuping = false;
	private bool mIsDraging   = false;

	public override ITallenorSceneManagerController MainController
	{
		set
		{
			base.MainController = value;
			// Cast once here so the handlers can call TestMainController members such as
			// IsInsideUI; assigning a controller of another type throws InvalidCastException.
			mGameController     = (TestMainController)mMainController;
		}
	}

	protected override void Clean()
	{
		base.Clean();
	}

	protected override void InitSceneGestureTypes()
	{
		base.InitSceneGestureTypes();
		// Overwrites whatever the base set, leaving only tap and drag as valid gestures.
		mValidGestureTypes = 
			TallenorGestureType.Tap                   |
				TallenorGestureType.Drag ;
	}

	protected override void InitSceneGestureMaps ()
	{
		base.InitSceneGestureMaps ();
		mInferiorityGestureMaps.Add(TallenorGestureType.Pinch, new TallenorGestureType[]{ TallenorGestureType.TwoFingerDrag});
	}

	protected override bool ProcessSceneTapAfterBase(TapGesture pTapGesture)
	{
		if(base.ProcessSceneTapAfterBase(pTapGesture))
		{
			return true;
		}

		if(mGameController.IsInsideUI(pTapGesture.Position))
		{
			return false;
		}

		RaycastHit hit3D = pTapGesture.Raycast.Hit3D;
		if(hit3D.collider == null || hit3D.collider.gameObject != MakeupKit.Target)
		{
			return false;
		}

		// A tap is a one-stroke paint: it paints at the hit UV and ends the stroke at once.
		MakeupKit.Paint(hit3D.textureCoord);

		MakeupKit.PaintEnd();

		return true;
	}

	protected override bool ProcessSceneDragAfterBase(DragGesture pDragGesture)
	{
		if(base.ProcessSceneDragAfterBase(pDragGesture))
		{
			return true;
		}

		RaycastHit hit3D = pDragGesture.Raycast.Hit3D;
		switch(pDragGesture.Phase)
		{
		case ContinuousGesturePhase.Started:
			if(mGameController.IsInsideUI(pDragGesture.Position))
			{
				return false;
			}

			if(hit3D.collider == null || hit3D.collider.gameObject != MakeupKit.Target)
			{
				// A drag that starts off the target becomes a rotation for its whole life, even if
				// it later crosses the target.
				mIsDraging = true;
				break;
			}
			mIsMakeuping = true;
			MakeupKit.Paint(hit3D.textureCoord);

			break;
		case ContinuousGesturePhase.Updated:
			if(mIsMakeuping)
			{
				if(hit3D.collider != null && hit3D.collider.gameObject == MakeupKit.Target)
				{
					MakeupKit.Paint(hit3D.textureCoord);
				}
				else 
				{
					// Leaving the target ends the stroke but keeps mIsMakeuping set, so moving
					// back onto the target calls Paint again.
					MakeupKit.PaintEnd();
				}
			}
			else if (mIsDraging && mContentRootTrans != null)
			{
				// Spins the content about Y by half of DeltaMove.x with the sign reversed; a move
				// of 10 units right turns it by -5 degrees.
				mContentRootTrans.Rotate(0.0f, -pDragGesture.DeltaMove.x / 2, 0.0f);
			}
			


			break;
		case ContinuousGesturePhase.Ended:
			if(mIsMakeuping)
			{
				MakeupKit.PaintEnd();
				mIsMakeuping = false;
			}
			mIsDraging = false;


			break;
		}


		// Every drag phase reports the gesture as handled, except a Started inside the UI.
		return true;
	}
}
