// Steps of the hospital tools, kept in the tools' mSelfStatusIndex.
// Every tool starts at 0 (docked); 2 and up are the steps reached on the sick spot.

/// <summary>
/// Docked tool.
/// </summary>
public enum DragItemStatus
{
	Original = 0,
}

/// <summary>
/// Clip: holds the thorn, then drops it in the tray.
/// </summary>
public enum GameClipProcess
{
	Mso_OnJia = 2,		// thorn caught
	Msf_InPlate,		// thorn put in the tray
}

/// <summary>
/// Gauze: wipes the blots.
/// </summary>
public enum WashProcess
{
	mes_start = 0,		// wiping
	mws_end = 2,		// all blots wiped
}

/// <summary>
/// Syringe.
/// </summary>
public enum InjectionProcess
{
	Inj_Start = 0,		// looking for the spot
	Inj_Pos = 2,		// on the spot
}

/// <summary>
/// Thermometer.
/// </summary>
public enum ThermometerProcess
{
	Thm_none = 0,		// looking for the spot
	Thm_pos = 2,		// on the spot
}

/// <summary>
/// Spray.
/// </summary>
public enum SprayProcess
{
	Spy_start = 0,		// waiting to spray
}
