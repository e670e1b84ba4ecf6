/// <summary>
/// Character animations of the race, fly, hospital and shower scenes (GameData.GameSceneAnimDatas).
/// </summary>
public enum GameCharacterAnimType
{
	None = 0,			// no animation (no follow-up)
	Common_Idle,

	// race
	Race_Run,
	Race_Jump,
	Race_Crouch,
	Race_Win,
	Race_Lose,
	Race_Collide,
	Race_WinLoop,

	// fly
	Fly_Idle,
	Fly_Glide,
	Fly_Sprint,
	Fly_Slow,
	Fly_TakeOff,
	Fly_SlowNormal,

	// hospital
	Hospital_CureIdle,
	Hospital_PainThron,
	Hospital_PainInjection,
	Hospital_Wash,
	Hospital_Recovery,
	Hospital_Thermometer,
	Hospital_Medicine,
	Hospital_MessionAllComplete,

	// shower
	Shower_ShakeWater,
	Shower_StartFirst,
	Shower_UpdateFirst,
	Shower_EndFirst,
	Shower_StartSecond,
	Shower_UpdateSecond,
	Shower_EndSecond,
	Shower_Blower,
	Shower_SingelCompleteOnce,
	Shower_SingleComplete,
	Shower_AllComplete,
}
