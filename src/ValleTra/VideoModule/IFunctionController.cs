/*
 * Controller for one console function, bound to a data source and a UI widget, then refreshed and
 * shut down.
 */
using UnityEngine;

namespace ValleTra.VideoModule
{
	public interface IFunctionController
	{
		void BindSource(IFunctionSource source);

		void ShutDown();

		void BindUI(YK_BaseConsoleWidget uiWidget);

		void Refresh();
	}
}
