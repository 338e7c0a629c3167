/// <summary>
/// Stages of a crusher's cycle, in order: LinearCrusherController advances by adding one.
/// </summary>
public enum CrusherState {
	Ready,
	Crushing,
	Pressing,
	Rechambering
}
