/// <summary>
/// How a crusher answers its input: runs while on, runs while off, or one cycle per InputOn.
/// </summary>
public enum CrusherStyle {
	Continuous,
	ContinuousInverted,
	OncePerInput
}
