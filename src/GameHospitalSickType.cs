/// <summary>
/// Kind of sick spot a hospital tool must reach.
/// Thorn, Tray, Blot, Scar and Wound are UI sprites (hit by a line cast);
/// the checks and the injection are 3D colliders (hit by a main-camera ray).
/// </summary>
public enum GameHospitalSickType
{
	Thorn,
	Tray,
	Blot,
	Scar,
	Wound,
	Injection,
	ThermometerCheck,
	EchometerCheck,
	XRayCheck,
}

/// <summary>
/// Which random sprite set a sick spot picks at start.
/// </summary>
public enum HospitalRandomType
{
	None = 0,			// keeps its sprite
	ThronType,
	BlotType,
	WoundPlastType,
	WoundType,
}
