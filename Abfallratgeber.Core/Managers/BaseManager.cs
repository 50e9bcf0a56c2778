/*
 * Default manager whose initialization completes at once and whose state clearing does nothing.
 */
using System.Threading.Tasks;

namespace Abfallratgeber.Managers
{
	public class BaseManager: IBaseManager
	{
		public virtual Task InitAsync()
		{
			return Task.CompletedTask;
		}

		public virtual void ClearState()
		{}
	}
}
