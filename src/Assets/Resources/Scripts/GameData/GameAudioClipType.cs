/// <summary>
/// Sound effects of the shower, hospital and race scenes (GameData.GameSceneAudioClipData).
/// </summary>
public enum GameAudioClipType
{
	// shower
	Shower_ToolFinishedAudio,
	/// <summary>
	/// Members take implicit consecutive values from 0 (Shower_ToolFinishedAudio = 0), so this one
	/// is 1, and inserting or moving a member renumbers every member after it.
	/// </summary>
	Shower_BrushMoveAudio,
	Shower_BrushDropAudio,
	Shower_ShampooMoveAudio,
	Shower_NozzleWorkAudio,
	Shower_TowelWorkAudio,
	Shower_BlowerWorkAudio,
	Shower_FlourWorkAudio,
	Shower_PerfumeWorkAudio,
	Shower_TipAudio,
	Shower_TapBubbleAudio,

	// hospital
	Hospital_CureListShowAudio,
	/// <summary>
	/// The hospital group starts at 11 with Hospital_CureListShowAudio; this member is 12.
	/// </summary>
	Hospital_MessionCompleteAudio,
	Hospital_ClipCollideAudio,
	Hospital_InjectionWorkAudio,
	Hospital_WashAudion,
	Hospital_InPlateAudio,
	Hospital_SprayAudio,
	Hospital_ThermometerAudio,
	Hospital_WoundplastWorkAudio,
	Hospital_HeartWorkAudio,
	Hospital_SpliceBoneAudio,
	Hospital_XRayMachineMoveAudio,
	Hospital_EatMedcineAudio,
	Hospital_XRayFindAudio,
	Hospital_SingleCompleteAudio,
	Hospital_TapToolAudio,
	Hospital_EatMedcinePersonAudio,
	Hospital_SickPersonAudio,
	Hospital_SprayPersonAudio,
	Hospital_InjectionOrClipPersonAudio,
	Hospital_RecoveryPersonAudio,
	Hospital_MessionCompletePersonAudio,
	/// <summary>
	/// This member has no scene prefix but sits in the hospital group; its value is 33.
	/// </summary>
	AllCompleteAudio,

	// race
	Race_TimeCutAudio,
	Race_GetCoinAudio,
	Race_GetFlyPropAudio,
	Race_GetPropAudio,
	Race_CollideObstacleAudio,
	Race_JumpAudio,
	Race_CrouchAudio,
	Race_CollideEndAudio,
	Race_ScoreAddingAudio,
	Race_FontUIFallEffectAudio,
	/// <summary>
	/// The last member, with value 44; the race group runs from 34 to 44.
	/// </summary>
	Race_ShowSysUIAudio,
}
