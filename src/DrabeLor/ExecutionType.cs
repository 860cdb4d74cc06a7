/*
 * Chooses whether a Work runs its tasks in order or together.
 */
namespace DrabeLor
{
	public enum ExecutionType
	{
		SERIAL,
		PARALLEL,
	}
}
