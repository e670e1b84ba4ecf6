using System;

namespace RenreRia.SceneManagement
{
	// Gesture types a scene handles; bit flags, so a scene sets several.
	[Flags()]
	public enum TallenorGestureType
	{
		None			= 0x00,
		Tap				= 0x01,
		Drag			= 0x02,
		Pinch			= 0x04,
		Swipe			= 0x08,
		TwoFingerDrag	= 0x10,
		Down			= 0x20,
		Up				= 0x40,
		LongPress		= 0x80,
	}
}
