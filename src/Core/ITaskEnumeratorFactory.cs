/*
 * Contract for anything that can hand out a TaskEnumerator.
 */
namespace DRAVETIA.Core
{
	public interface ITaskEnumeratorFactory {

		TaskEnumerator GetTaskEnumerator();

	}

}
