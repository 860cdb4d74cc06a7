/// <summary>
/// The states of PuzzleController's state machine: playing the board or editing it.
/// </summary>
public enum ePUZZLE_STATE
{
	ePuzzleGame,
	ePuzzleEdit,
}
