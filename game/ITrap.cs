/// <summary>
/// Something a button or trigger switches: InputOn moves it away from its starting state and
/// InputOff brings it back.
/// </summary>
public interface ITrap {
	void InputOn();
	void InputOff();
}
