/// <summary>
/// Each input event kind has its own bit, so kinds can be combined with bitwise OR.
/// </summary>
public enum InputEventType{
	NONE = 0,
	DOWN = 1,
	UP = 2,
	DRAG = 4,
	TAP = 8,
	ZOOM = 0x10,
	ALTERNATE = 0x20,
	BACKBUTTONANDROID = 0x40 }
