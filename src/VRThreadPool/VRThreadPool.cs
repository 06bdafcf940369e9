/*
 * Work item signature for the thread pool: one object argument in, one object result out.
 */
namespace VRThreadPool
{
	public delegate object UserTask(object param);
}
