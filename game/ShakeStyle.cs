/// <summary>
/// How the camera shakes when sent the "Shake" message: Omni moves it in every direction.
/// </summary>
public enum ShakeStyle {
	Omni = 0
}
