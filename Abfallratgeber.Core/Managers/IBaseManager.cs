/*
 * Contract for managers offering asynchronous initialization and a way to clear their state.
 */
using System.Threading.Tasks;

namespace Abfallratgeber.Managers
{
	public interface IBaseManager
	{
		Task InitAsync();
		void ClearState();
    }
}
