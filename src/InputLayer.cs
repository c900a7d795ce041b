/*
 * Input layers by priority: InputManager sends each event to the highest layer first. Layouts
 * take the layers from LAYOUT up (LayoutContainer adds the item and layout layers to 1000).
 * CAMERA is for whoever watches the world view; DEFAULT, the lowest, also gets the Android back key.
 */
public enum InputLayer
{
	DEFAULT = 0,
	CAMERA = 1,
	LAYOUT = 1000,
}
