/*
 * Test harness for step-by-step face painting. Each MakeupStepData sets the canvas layer, brush,
 * paint mask and pattern on a paint kit built over makeupTarget. Finger motion is raycast against
 * that mesh and painted at the hit UV. For a Mask step in erase mode, the finger moves a
 * showerhead instead, and its collision events are cast back from the camera onto the mesh to
 * paint there. An OnGUI panel on the right eighth of the screen edits rotation, brush size and
 * colour, toggles erase mode, resets the layer, and steps through makeup steps and scenes.
 */
using UnityEngine;

using RenreRia.MakeupSalon;

public class TestMakeupController : MonoBehaviour
{
	public GameObject makeupTarget;
	public MakeupStepData[] makeupStepDatas;
	
	private TallenorMakeupPaintKit mMakeupKit;
	/// <summary>
	/// Null until Start calls SwitchMakeupStep(0), and stays null if makeupStepDatas is empty,
	/// since out-of-range indices are ignored.
	/// </summary>
	private MakeupStepData mCurrMakeupStepData = null;
	private int mCurrMakeupStepIndex = 0;
	private MeshCollider mTargetCollider;
	/// <summary>
	/// True while a finger stroke is painting or showering; set at Started and cleared at Ended
	/// after PaintEnd.
	/// </summary>
	private bool mIsMaking = false;

	public GameObject eyeLash;
	private Material eyeLashMaterial;

	public Transform characterRootTrans;
	private float mCharacterRotationAngle = 0.0f;

	public TallenorMakeupShowerhead showerhead;

	void Awake()
	{
		InitFingerGestures();
	}
	
	// Use this for initialization
	void Start ()
	{
		mTargetCollider = makeupTarget.GetComponent<MeshCollider>();
		mIsMaking = false;
		eyeLashMaterial = eyeLash.GetComponent<Renderer>().material;
		// Seeds the rotation slider from the character's current Y angle, because OnGUI writes the
		// slider value back to the character on every GUI event.
		mCharacterRotationAngle = characterRootTrans.eulerAngles.y;

		mMakeupKit = new TallenorMakeupPaintKit(makeupTarget, null);

		SwitchMakeupStep(0);
	}

	public enum MakeupStepType
	{
		Mask = 0,
		EyeBrow,
		EyeShadow,
		EyeLine,
		LipStick,
		LipGloss,

		Rouge,
	}

	[System.Serializable]
	public class MakeupStepData
	{
		public MakeupStepType stepType;
		public string stepName;
		public int layerId = 0;
		public Texture2D brushMask;
		public Texture2D eraseMask;
		public Texture2D canvasMask;
		public Texture2D patternMask;
		public TallenorMakeupPattern.FillMode patternFillMode;
	}
	
	void SwitchMakeupStep(int pStepIndex)
	{
		// An out-of-range index leaves the current step unchanged.
		if (pStepIndex < 0 || pStepIndex >= makeupStepDatas.Length)
			return;

		mCurrMakeupStepIndex = pStepIndex;
		mCurrMakeupStepData = makeupStepDatas[mCurrMakeupStepIndex];

		mMakeupKit.SetCurrentCanvasLayer(mCurrMakeupStepData.layerId);
		mMakeupKit.CurrentBrush = new TallenorMakeupBrush(mCurrMakeupStepData.brushMask);
		mMakeupKit.CurrentPaintMask = new TallenorMakeupMask(mCurrMakeupStepData.canvasMask);
		mMakeupKit.CurrentPattern = new TallenorMakeupPattern(mCurrMakeupStepData.patternMask, mCurrMakeupStepData.patternFillMode);

		// Runs after the new step data is stored, because SwitchEraseMode reads that step's brush
		// and erase masks. Every step change returns to paint mode.
		SwitchEraseMode(false);
		switch(mCurrMakeupStepData.stepType)
		{
		// Eye shadow and eye line steps set the eyelash material's _Alpha to 0.3; every other step
		// sets it back to 1.
		case MakeupStepType.EyeShadow:
		case MakeupStepType.EyeLine:
			eyeLashMaterial.SetFloat("_Alpha", 0.3f);
			break;
			
		default:
			eyeLashMaterial.SetFloat("_Alpha", 1.0f);
			break;
		}
	}
	
	void InitFingerGestures()
	{
		var fingerGestures = FingerGestures.Instance as FingerGestures;
		// Without a FingerGestures instance, no finger handlers are attached and the mesh is never
		// painted by touch.
		if (fingerGestures == null)
		{
			Debug.LogError("need real FingerGestures plugin !!!!");
			return;
		}
		// Adds a new FingerMotionDetector to the FingerGestures object. Both stationary and moving
		// fingers feed HandleOnFinger.
		var motionDetector = fingerGestures.gameObject.AddComponent<FingerMotionDetector>();
		
		motionDetector.OnFingerStationary += HandleOnFinger;
		motionDetector.OnFingerMove += HandleOnFinger;
	}
	
	void HandleOnFinger(FingerMotionEvent eventData)
	{        
		var ray = Camera.main.ScreenPointToRay(eventData.Position);
		RaycastHit hit;
		// Tests only the target's own MeshCollider, so other colliders never block the ray;
		// hit.textureCoord is meaningful only when this returns true.
		var hitCache = mTargetCollider.Raycast(ray, out hit, float.PositiveInfinity);
		
		switch (eventData.Phase)
		{
		case FingerMotionPhase.Started:
			if (IsInsideUI(eventData.Position) == false)
			{		
				// A stroke begins only when the finger lands on the mesh. The exception is a Mask
				// step in erase mode, which always begins and starts the shower anywhere outside
				// the UI.
				mIsMaking = hitCache;
				if (mCurrMakeupStepData.stepType == MakeupStepType.Mask && mMakeupKit.IsEraseMode)
				{

					mIsMaking = true;
					showerhead.ShowerStart();
				}
			}
			break;
		case FingerMotionPhase.Updated:
			if (mIsMaking)
			{
                // While the shower runs, the finger only moves the showerhead, and painting comes
                // from OnShowerCollision.
                if (showerhead.ShowerIsRunning == true)
                {
                    MoveShowerhead(ray);
                }
                else if (hitCache)
                {
                    mMakeupKit.Paint(hit.textureCoord);
                }
			}
			break;
		case FingerMotionPhase.Ended:
			if (mIsMaking)
			{
				if (mCurrMakeupStepData.stepType == MakeupStepType.Mask && mMakeupKit.IsEraseMode)
					showerhead.ShowerEnd();

				mMakeupKit.PaintEnd();
				mIsMaking = false;
			}
			break;
		}
	}
	
	void SwitchEraseMode(bool pIsEraseMode)
	{
		mMakeupKit.IsEraseMode = pIsEraseMode;
		// The brush mask is swapped only when the step has different paint and erase textures;
		// with the same texture, only the kit's erase flag changes.
		if (mCurrMakeupStepData.brushMask != mCurrMakeupStepData.eraseMask)
		{
			mMakeupKit.CurrentBrush.Mask = mMakeupKit.IsEraseMode?mCurrMakeupStepData.eraseMask:mCurrMakeupStepData.brushMask;
		}

		if (mCurrMakeupStepData.stepType == MakeupStepType.Mask)
		{
			if (mMakeupKit.IsEraseMode)
			{
				// Shower-collision painting is hooked only while a Mask step is in erase mode;
				// switching back to paint mode removes the handler.
				showerhead.OnShowerCollision += OnShowerCollision;
			}
			else
			{
				showerhead.OnShowerCollision -= OnShowerCollision;
			}
		}
	}

	void OnShowerCollision(Bounds pBounds)
	{
		// Collisions outside an active stroke are ignored.
		if (mIsMaking == false)
			return;

		// The ray starts at the camera position and points at the centre of the collision bounds,
		// and the first hit on the target mesh is painted.
		var rayForward = Camera.main.transform.position;
		var rayBackward = new Ray(rayForward, pBounds.center - rayForward);
		RaycastHit hit;
		
		if (mTargetCollider.Raycast(rayBackward, out hit, float.PositiveInfinity))
			mMakeupKit.Paint(hit.textureCoord);
	}

	void MoveShowerhead(Ray pRay)
	{
		// Intersects the finger ray with the plane at the showerhead's current z, so the head
		// follows the finger at a fixed depth. For example, ray origin z 0, direction z 0.5 and
		// head z 5 give distance 10.
		float distance = (showerhead.rootTrans.position.z - pRay.origin.z) / pRay.direction.z;
		showerhead.rootTrans.position = pRay.GetPoint(distance);
	}
	
	/// <summary>
	/// Computed once, when the class is first used, from the screen size at that moment. For
	/// example, a screen 1024 wide gives x 896 and width 128.
	/// </summary>
	static Rect uiRect = new Rect(Screen.width * 7 / 8, 0, Screen.width / 8, Screen.height);
	
	public bool IsInsideUI(Vector3 pPos)
	{
		return uiRect.Contains(pPos);
	}
	
	
	public void OnGUI()
	{
		if (mMakeupKit == null)
			return;

		GUI.Box(uiRect, "");
		
		Rect layout;
		// The panel is split into 16 rows, with 5-pixel margins between elements.
		float rowHeight = uiRect.height / 16;
		float margin = 5.0f;
		
		layout = new Rect(uiRect.x + margin, uiRect.y + margin * 2, uiRect.width - margin * 2, rowHeight);
		GUI.Label(layout, "rotate " + mCharacterRotationAngle);
		layout.y += layout.height + margin;
		mCharacterRotationAngle = GUI.HorizontalSlider(layout, mCharacterRotationAngle, -180, 180);

		var eulerAngle = characterRootTrans.eulerAngles;
		eulerAngle.y = mCharacterRotationAngle;
		characterRootTrans.eulerAngles = eulerAngle;

		layout.y += layout.height + margin;
		GUI.Label(layout, "Width: " + mMakeupKit.CurrentBrush.Size);
		layout.y += layout.height + margin;
		// Brush size runs from 1 up to the brush mask width, or up to 32 when the mask is narrower
		// than that.
		mMakeupKit.CurrentBrush.Size = (int)GUI.HorizontalSlider(layout, mMakeupKit.CurrentBrush.Size, 1, mMakeupKit.CurrentBrush.MaskWidth > 32? mMakeupKit.CurrentBrush.MaskWidth : 32);
		
		layout.y += layout.height + margin;
		layout.width = 20;
		GUI.Label(layout, "R");
		layout.y += layout.height + margin;
		GUI.Label(layout, "G");
		layout.y += layout.height + margin;
		GUI.Label(layout, "B");

		Color32 mixColor = mMakeupKit.CurrentBrush.MixColor;
		
		layout.x += 10.0f;
		// Moves back up near the R label's row and 10 pixels right, so the three sliders sit
		// beside the R, G and B labels.
		layout.y -= rowHeight * 2 + margin;
		layout.width = uiRect.width - (layout.x - uiRect.x) - margin; 
		mixColor.r = (byte)GUI.HorizontalSlider(layout, mixColor.r, 0, 255);
		layout.y += layout.height + margin;
		mixColor.g = (byte)GUI.HorizontalSlider(layout, mixColor.g, 0, 255);
		layout.y += layout.height + margin;
		mixColor.b = (byte)GUI.HorizontalSlider(layout, mixColor.b, 0, 255);

		mMakeupKit.CurrentBrush.MixColor = mixColor;
		
		// From here the buttons are laid out bottom-up, each one row above the last.
		layout = new Rect(uiRect.x + margin, uiRect.y + uiRect.height - (rowHeight + margin), uiRect.width - margin * 2, rowHeight);
		if (GUI.Button(layout, "Scene\n[" + Application.loadedLevelName + "]"))
			Application.LoadLevel((Application.loadedLevel + 1) % (Application.levelCount));
		
		layout.y -= layout.height + margin;
		if (GUI.Button(layout, mMakeupKit.IsEraseMode?"Erase Mode":"Paint Mode"))
			SwitchEraseMode(!mMakeupKit.IsEraseMode);

		layout.y -= layout.height + margin;
		if (GUI.Button(layout,"Rest"))
			mMakeupKit.ResetCurrentLayer();

		layout.y -= layout.height + margin;
		GUI.Label(layout, mCurrMakeupStepData.stepName);

		layout.y -= layout.height + margin;
		layout.width = (uiRect.width - margin * 4) / 2;
		// The back and forward buttons appear only when a previous or next step exists.
		if (mCurrMakeupStepIndex > 0)
		{
			layout.x = uiRect.x + margin;
			if (GUI.Button(layout, "<"))
				SwitchMakeupStep(mCurrMakeupStepIndex - 1);
		}
		
		if (mCurrMakeupStepIndex < makeupStepDatas.Length - 1)
		{
			layout.x = uiRect.x + uiRect.width / 2 + margin;
			if (GUI.Button(layout, ">"))
				SwitchMakeupStep(mCurrMakeupStepIndex + 1);
		}
	}
}
