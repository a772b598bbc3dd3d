/// <summary>
/// Tap actions of the board; Scene's tool buttons select row, column, area and colour modes.
/// </summary>
public enum BoardMode {
	NormalMode,
	DestroyOneMode,
	DestroyRowMode,
	DestroyColumnMode,
	DestroyAreaMode,
	DestroyColorMode
}
